/*
 * Animates a light stepping around a ring of roulette items, taken from the panel's children, that
 * speeds up and then slows down before stopping on a target index. RollTo picks three to five laps
 * and sets the midpoint of the total step count. Update advances the lit index by elapsed time
 * times a speed that peaks at that midpoint, and tells the parent roulette once the laps are spent
 * and the target is lit.
 */
using UnityEngine;

public class RouletteRoller : MonoBehaviour {

    public float m_fMaxSpeed = 240;
    public float m_fMinSpeed = 10;
    public GameObject m_pobjEffect;
    public GameObject m_pobjPanel;

    RouletteItem[] m_szRoller;
    int m_nCurrent;
    int m_nTarget;
    int m_nLapCount;
    float m_fSpeed;
    float m_fStartTime;
    float m_fHalf;
    bool m_bRolling;
    RouletteInterface m_pobjParent;

    /// <summary>
    /// m_nCurrent counts steps without wrapping; this maps it onto the ring.
    /// </summary>
    public int Current { get{ return m_nCurrent % m_szRoller.Length; } }

    void SetParentRoulette(RouletteInterface parent)
    {
        m_pobjParent = parent;
    }
    void Start()
    {
        m_szRoller = new RouletteItem[m_pobjPanel.transform.childCount];
        for (int i=0; i<m_szRoller.Length; i++)
        {
            m_szRoller[i] = m_pobjPanel.transform.GetChild(i).GetComponent<RouletteItem>();
        }
        m_fStartTime = Time.time;
    }
	public void RollTo(int index)
    {
        if(m_bRolling)
        {
            return;
        }
        m_pobjEffect.SetActive(true);
        m_bRolling = true;
        m_szRoller[Current].LightUP(false);
        m_nCurrent = 0;
        m_nTarget = index;
        // Integer Random.Range excludes the upper bound, so 3 to 5 laps.
        m_nLapCount = Random.Range(3, 6);
        m_fStartTime = Time.time;
        // Example: 8 items, 4 laps and target 3 give 35 steps and a midpoint of 17.5.
        m_fHalf = (m_nLapCount * m_szRoller.Length + m_nTarget) / 2f;
    }
    void Update()
    {
        if(!m_bRolling)
        {
            return;
        }

        m_szRoller[Current].LightUP(true);

        // Speed is an inverted parabola over steps: zero at step 0 and at twice the midpoint,
        // m_fMaxSpeed at the midpoint; the floor below lets the roll start and finish.
        m_fSpeed = (1 - Mathf.Pow(((m_fHalf - m_nCurrent) / m_fHalf), 2)) * m_fMaxSpeed;
        if(m_fSpeed < m_fMinSpeed)
        {
            m_fSpeed = m_fMinSpeed;
        }
        float degree = (Time.time - m_fStartTime) * m_fSpeed;
        // One item spans 360/length degrees, and the timer restarts on each step.
        int currentIndex = (int)(degree * m_szRoller.Length / 360) + m_nCurrent;
        if (currentIndex != m_nCurrent)
        {
            m_fStartTime = Time.time;
            m_szRoller[Current].LightUP(false);
            m_nCurrent = currentIndex;
            m_szRoller[Current].LightUP(true);
            // Each return to index 0 spends a lap; stopping needs the laps spent and the target
            // lit, and needs SetParentRoulette to have set the parent.
            if(Current == 0)
            {
                m_nLapCount--;
            }
            if (m_nLapCount <= 0 && Current == m_nTarget)
            {
                m_bRolling = false;
                m_pobjParent.OnRollStop();
            }
        }
    }

    void OnClick()
    {
        RollTo(Random.Range(0, m_szRoller.Length));
    }

	public void Clear(bool newRound)
	{
		for (int i=0; i<m_szRoller.Length; i++)
		{
			m_szRoller[i].Clear();
		}
		if(newRound)
		{
			m_pobjEffect.SetActive(false);
		}
	}
}
