/*
 * Betting panel that keeps one chip button in m_szTokens highlighted and controls a cover over the
 * bet area. Clicking a chip makes it current: the old button is darkened and the new one whitened.
 * A single-bet mode shows the cover with its message, Lock keeps the cover up without the message,
 * and Clear resets every child ButtonBet.
 */
using UnityEngine;

public class BetPanel : MonoBehaviour
{
    public UIButton[] m_szTokens;
    public Color m_colorDark = new Color(0.2f, 0.2f, 0.2f, 1.0f);
    public int CurrentToken
    {
        get { return m_nCurrentToken; }
        set
        {
            // Repeated and out-of-range values are ignored, so the selected index stays a valid
            // position in m_szTokens.
            if (m_nCurrentToken == value) return;
            if (value < 0 || value >= m_szTokens.Length) return;
            m_szTokens[m_nCurrentToken].defaultColor = m_colorDark;
            m_szTokens[m_nCurrentToken].UpdateColor(true, false);
            m_nCurrentToken = value;
            m_szTokens[m_nCurrentToken].defaultColor = Color.white;

        }
    }

    // Use this for initialization
    void Start()
    {
        m_szBetButtons = GetComponentsInChildren<ButtonBet>();
        for (int i = 0; i < m_szTokens.Length; ++i)
        {
            // m_nCurrentToken starts at 0, so every chip except the first is darkened here.
            if (i == m_nCurrentToken) continue;
            m_szTokens[i].UpdateColor(true, true);
            if (m_szTokens[i].defaultColor != m_colorDark)
            {
                m_szTokens[i].defaultColor = m_colorDark;
            }
            
            m_szTokens[i].UpdateColor(true, false);
        }
    }

    public bool InSingleBet
    {
        get { return m_bInSingleBet; }
    }
    void OnClickToken()
    {
        // The clicked chip is found by comparing each button's object with the object UICamera
        // reports as selected.
        if(UICamera.selectedObject == null) return;
        for(int i = 0;i < m_szTokens.Length; ++i)
        {
            if(m_szTokens[i].gameObject == UICamera.selectedObject)
            {
                CurrentToken = i;
                break;
            }
        }
    }

    void OnSingleBet()
    {
        if (m_bInSingleBet) return;
        m_bInSingleBet = true;
        m_pobjCover.Show(true);
    }

    void OnFinishSingleBet()
    {
        if (!m_bInSingleBet) return;
        m_bInSingleBet = false;
        m_pobjCover.Hide();
    }

    public void Lock()
    {
        // Ending single-bet mode hides the cover first; it is then shown again without the
        // message, and the flag is left false.
        OnFinishSingleBet();
        m_pobjCover.Show(false);
    }

    public void Clear(bool newRound)
    {
        // Between rounds the cover is left as it is; only a new round removes it.
        if (newRound) m_pobjCover.Hide();

        foreach(ButtonBet bet in m_szBetButtons)
        {
            bet.Clear();
        }
    }

    void SetParentRoulette(RouletteInterface parent)
    {
        m_pobjParent = parent;
    }

    int m_nCurrentToken;
    bool m_bInSingleBet = false;
    ButtonBet[] m_szBetButtons;

    public BetPanelCover m_pobjCover;
    RouletteInterface m_pobjParent;
}
