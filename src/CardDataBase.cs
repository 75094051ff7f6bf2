using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The card data, read from Data/CardData in the Resources folders.
/// </summary>
public class CardDataBase : Singleton<CardDataBase>
{
    private readonly Dictionary<string, CardInfo> m_cards = new Dictionary<string, CardInfo>();

    public CardDataBase()
    {
        TextAsset asset = Resources.Load("Data/CardData") as TextAsset;
        foreach (CardInfo card in JsonMapper.ToObject<CardInfo[]>(asset.text))
        {
            m_cards[card.CardId] = card;
        }
    }

    /// <summary>
    /// The card of the id, or null.
    /// </summary>
    public CardInfo GetCardForID(string id)
    {
        CardInfo card;
        return m_cards.TryGetValue(id, out card) ? card : null;
    }

    /// <summary>
    /// Sprite of the middle-sized card frame of a race; the small one when asked.
    /// </summary>
    public static string GetCardFrameMiddle(string race, bool small)
    {
        return "card_frame_" + race + (small ? "_s" : "_m");
    }
}
