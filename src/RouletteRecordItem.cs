using UnityEngine;

/// <summary>
/// A slot or race bet on the records screen: shows the bet of its id in the record being viewed,
/// or no badge where that record has none.
/// </summary>
public class RouletteRecordItem : MonoBehaviour
{
    public UITexture m_pobjIcon;
    public StringIDLabel m_pobjBetCount;
    public int m_nCardID;
    public int m_nBetID;

    private RouletteRecords m_pobjParent;

    void SetParentRoulette(RouletteRecords parent)
    {
        m_pobjParent = parent;
    }

    void Start()
    {
        if (m_pobjIcon != null)
        {
            ResourceSystem.Load(Common.GetCardHeadPath(m_nCardID.ToString()), asset =>
            {
                m_pobjIcon.mainTexture = asset as Texture;
            });
        }
    }

    void OnRefreshTokens()
    {
        int count;
        bool bBet = m_pobjParent.m_dictBetTable.TryGetValue(m_nBetID, out count);
        m_pobjBetCount.transform.parent.gameObject.SetActive(bBet);
        m_pobjBetCount.text = bBet ? count.ToString() : string.Empty;
    }
}
