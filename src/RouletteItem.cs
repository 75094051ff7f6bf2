/*
 * Drives one bet slot of the roulette board: a card's portrait, its race colour and star flag, the
 * tokens staked on it, and a highlight when the roller lands there. The parent interface arrives
 * through the SetParentRoulette broadcast. A click either opens card details or places a bet
 * through the parent's Bet, and OnRefreshTokens copies the parent's m_dictBetTable entry for
 * m_nBetID into the label.
 */
using UnityEngine;

public class RouletteItem : MonoBehaviour {
    
    public UITexture m_pobjIcon;
    public StringIDLabel m_pobjBetCount;
    public UISprite m_pobjFlag;
    public UISprite[] m_pobjRaceBar;
    public int m_nCardID;
    public int m_nBetID;

    private TweenScale m_pobjTweener;
    private Vector3 m_vec3Postion;
    private RouletteInterface m_pobjParent;
    /// <summary>
    /// Race colours indexed by race minus one; the fifth colour is for cards below three stars.
    /// </summary>
    private Color[] m_szColors = {new Color(0.67f, 0.596f, 0.235f, 1),
        new Color(0.4f, 0.627f, 0.196f, 1),
        new Color(0.53f, 0.267f, 0.1176f, 1),
        new Color(0.141f, 0.478f, 0.5647f, 1),
        new Color(0.486f, 0.039f, 0.07f, 1)
    };

    void SetParentRoulette(RouletteInterface parent) {
        this.m_pobjParent = parent;
    }

	void Start () {
        // Resting position cached so that LightUP can move the slot out and back by the same
        // offset.
        m_vec3Postion = this.gameObject.transform.localPosition;
        m_pobjTweener = m_pobjIcon.GetComponent<TweenScale>();

        CardInfo _info = Singleton<CardDataBase>.Instance.GetCardForID(m_nCardID.ToString());

        ResourceSystem.Load(Common.GetCardHeadPath(m_nCardID.ToString()), asset => {
            m_pobjIcon.mainTexture = asset as Texture;
        });
		
        for ( int i = 0; i < m_pobjRaceBar.Length; i++ ){
            // Race must parse to 1 through 5 to index this table; below three stars, the fifth
            // colour overrides it.
            m_pobjRaceBar[i].color = m_szColors[ int.Parse( _info.Race) - 1];
            if( _info.Star < 3 ){
               m_pobjRaceBar[i].color = m_szColors[4] ;
            }
        }
        // The flag is hidden below three stars; otherwise its sprite is named race_star, so race 2
        // with 4 stars uses "2_4".
        if (_info.Star < 3) {
            m_pobjFlag.gameObject.SetActive(false);
        } else 
        {
             string _spriteName = _info.Race+"_"+_info.Star;
             m_pobjFlag.spriteName = _spriteName;

        }
	}

    /// <summary>
    /// Highlighting moves the slot 5 units along negative z, plays the scale tween forward,
    /// brightens the icon, halves the flag's alpha and moves the roller's effect onto the slot.
    /// Enabling also drops any pending reset callback.
    /// </summary>
    public void LightUP(bool enable) {
        if (enable) {
            m_pobjTweener.onFinished = null;
            this.transform.localPosition = m_vec3Postion + new Vector3(0, 0, -5);
            m_pobjTweener.Play(true);
            m_pobjIcon.color = Color.white;
            m_pobjFlag.alpha = 0.5f;
            m_pobjParent.Roller.m_pobjEffect.transform.localPosition = this.transform.localPosition;
        } else {
            // If the grow tween is still running forward, the reset waits for it to finish;
            // otherwise the reset happens at once.
            if (m_pobjTweener.enabled && m_pobjTweener.direction == AnimationOrTween.Direction.Forward) {
                m_pobjTweener.onFinished = (tween) => {
                    this.transform.localPosition = m_vec3Postion;
                    m_pobjTweener.Play(false);
                    m_pobjIcon.color = new Color(0.5f, 0.5f, 0.5f, 1);
                    m_pobjFlag.alpha = 1f;
                };
            } else {
                this.transform.localPosition = m_vec3Postion;
                m_pobjTweener.Play(false);
                m_pobjIcon.color = new Color(0.5f, 0.5f, 0.5f, 1);
                m_pobjFlag.alpha = 1f;
            }
        }
    }

    public void SetBetToken(int count) {
        // Zero or less leaves the label as it is, so a refused Bet returning 0 changes nothing.
        if (count <= 0) {
            return;
        }
        m_pobjBetCount.transform.parent.gameObject.SetActive(true);
        m_pobjBetCount.text = count.ToString();
    }

    public void Clear() {
        m_pobjBetCount.transform.parent.gameObject.SetActive(false);
        m_pobjBetCount.text = string.Empty;
        LightUP(false);
    }

    void OnClick() {
        // Outside single-bet mode a click shows card details; inside it, the click places one
        // stake.
        if (false == m_pobjParent.Panel.InSingleBet) {
            TiptopCardDetails.CreateBaseCardID(m_nCardID.ToString(), null);
        } else {
            SetBetToken(m_pobjParent.Bet(m_nBetID));
        }
    }

    void OnRefreshTokens() {
        // Only slots that have an entry are updated; the others keep their current label.
        if (m_pobjParent.m_dictBetTable.ContainsKey(m_nBetID)) {
            SetBetToken(m_pobjParent.m_dictBetTable[m_nBetID]);
        }
    }
}
