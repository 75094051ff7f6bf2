/*
 * A bet spot that passes its ID to the parent roulette's Bet on click and shows the returned
 * count, or shows the count kept in the parent's bet table again.
 */
using UnityEngine;

public class ButtonBet : MonoBehaviour
{
    public int m_nBetID;
    public UILabel m_pobjBetCount;

    void Start()
    {
        Clear();
    }

    public void Clear()
    {
        m_pobjBetCount.text = string.Empty;
        m_pobjBetCount.gameObject.SetActive(false);
    }

    public void SetBetToken(int count)
    {
        // Counts of zero or less leave the label unchanged; only Clear hides it.
        if (count <= 0) return;
        m_pobjBetCount.text = count.ToString();
        m_pobjBetCount.gameObject.SetActive(true);
    }

    void SetParentRoulette(RouletteInterface parent)
    {
        m_pobjParent = parent;
    }

    void OnClick()
    {
        SetBetToken(m_pobjParent.Bet(m_nBetID));

    }

    void OnRefreshTokens()
    {
        if(m_pobjParent.m_dictBetTable.ContainsKey(m_nBetID))
        {
            SetBetToken(m_pobjParent.m_dictBetTable[m_nBetID]);
        }
    }

    RouletteInterface m_pobjParent;
}
