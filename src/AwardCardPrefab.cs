/*
 * Fills a card display with one card's name, first attack and HP values, star count, cost, race
 * frame and a given level, then starts loading the card image through a kept loader. When the
 * application resumes from a pause, that kept loader's Reload is called if a load was ever
 * started.
 */
using UnityEngine;

public class AwardCardPrefab : MonoBehaviour
{
    public UISprite m_uisprCardBackground;
    public UITexture m_uitexCardTex;
    public UILabel m_labelAttack;
    public UILabel m_labelHP;
    public UILabel m_labName;
    public UILabel m_labelCost;
    public StarNumManager m_StarNumManager;
    public UILabel m_labelLevel;
    private string m_strID;

    private GameObject m_objTabControl;
    private GameObject m_objLegionShop;
    /// <summary>
    /// Set by ResourceSystem.Load through ref in Init, and stays null until Init runs with a
    /// non-null card, so OnApplicationPause skips the reload before then.
    /// </summary>
    private ResourceSystem.Loader m_pobjLoader;
    public void Init(CardInfo cardInfo, int level)
    {
        if (cardInfo == null)
        {
            return;
        }
        m_strID = cardInfo.CardId;
        m_labName.text = cardInfo.CardName;
        // Only index 0 of the attack and HP arrays is shown; the level argument is printed on its
        // own label and does not select an entry.
        m_labelAttack.text = cardInfo.AttackArray[0].ToString();
        m_labelHP.text = cardInfo.HpArray[0].ToString();
        m_StarNumManager.setStarNum(cardInfo.Star);
        m_labelCost.text = cardInfo.Cost.ToString();
        m_uisprCardBackground.spriteName = CardDataBase.GetCardFrameMiddle(cardInfo.Race, false);
        m_labelLevel.text = level.ToString();

        ResourceSystem.Load(Common.GetCardImgPath(cardInfo.CardId), ref m_pobjLoader, (Object asset) =>
        {
            m_uitexCardTex.mainTexture = asset as Texture;
        });
    }

    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
        if (pause)
        {
            return;
        }
        if (m_pobjLoader != null)
        {
            m_pobjLoader.Reload();
        }
    }
}
