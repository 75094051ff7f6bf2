/*
 * Opens a message-box window with the details of a card or rune found by id; an unknown id opens
 * nothing, and its callback is never called. Create asks UISystem for the window, and when the
 * layer arrives it stores the close callback and runs the fill action, which sets the name and
 * stars and starts the image load. Closing destroys the window and calls the callback with 0.
 */
using UnityEngine;

/// <summary>
/// A box with the details of a card or a rune: name, stars, and a card's attack, HP and cost.
/// </summary>
public class TiptopCardDetails : MonoBehaviour
{
    public UITexture m_uitexImage;
    public UILabel m_labelName;
    public UILabel m_labelInfo;
    public StarNumManager m_StarNumManager;

    private CallbackInt m_callback;

    public static void CreateBaseCardID(string cardID, CallbackInt callback = null)
    {
        CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(cardID);
        if (card == null)
        {
            return;
        }
        Create(callback, (details) =>
        {
            details.Show(card.CardName, card.Star, Common.GetCardImgPath(card.CardId));
            // This runs after Show, which clears the info label. Only the first attack and HP
            // entries are shown, so attack 120, HP 300 and cost 4 read "120 / 300 / 4".
            details.m_labelInfo.text = card.AttackArray[0] + " / " + card.HpArray[0] + " / " + card.Cost;
        });
    }

    public static void CreateBaseRuneID(string runeID, CallbackInt callback = null)
    {
        RuneInfo rune = Singleton<RuneDataBase>.Instance.GetRuneForID(runeID);
        if (rune == null)
        {
            return;
        }
        Create(callback, (details) => details.Show(rune.RuneName, rune.Star, Common.GetRuneImgPath(rune.RuneId)));
    }

    private static void Create(CallbackInt callback, System.Action<TiptopCardDetails> fill)
    {
        UISystem.Instance.CreateMessageBox("CommonWindows/TiptopCardDetails", (layer) =>
        {
            TiptopCardDetails details = layer.GetComponent<TiptopCardDetails>();
            details.m_callback = callback;
            fill(details);
        });
    }

    private void Show(string name, int star, string image)
    {
        m_labelName.text = name;
        m_labelInfo.text = string.Empty;
        m_StarNumManager.setStarNum(star);
        ResourceSystem.Load(image, (asset) =>
        {
            m_uitexImage.mainTexture = asset as Texture;
        });
    }

    void OnClickClose()
    {
        Destroy(gameObject);
        if (m_callback != null)
        {
            m_callback(0);
        }
    }
}
