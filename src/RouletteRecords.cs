/*
 * Replays the player's past roulette rounds one at a time on the board. OnLoad finds the bet panel
 * and roller, registers itself with the children and requests the records. OnAckGetHistory stores
 * them in m_JsData and shows the first one. Each shown record's bets are copied into
 * m_dictBetTable and broadcast with OnRefreshTokens so that the slots display them, while two
 * labels show its prize fields. OnClickLeft and OnClickRight step through the records; m_n32CurID
 * is the 1-based number of the shown record out of m_n32IDMax.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouletteRecords : MonoBehaviour
{
    public StringIDLabel m_strLabelLeft;
    public StringIDLabel m_strLabelRight;
    public UILabel m_pobjTokens;

    public Dictionary<int, int> m_dictBetTable = new Dictionary<int, int>();
    // Bet Token List from local
    int[] m_szTokens = { 10, 50, 100, 500 };

    int m_nBetLimit;
    int m_nRoundID;
    int m_n32TempTokens;
    float m_fLeftTime;
    float m_fLockTime;

    BetPanel m_pobjBetPanel;
    RouletteRoller m_pobjRoller;

    public StringIDLabel m_strlabelHint;

    private LitJson.JsonData m_JsData;

    #region Battle Logic API
    public int CurrToken
    {
        get { return m_szTokens[m_pobjBetPanel.CurrentToken]; }
    }
    public BetPanel Panel
    {
        get { return m_pobjBetPanel; }
    }
    public RouletteRoller Roller
    {
        get { return m_pobjRoller; }
    }
    #endregion Battle Logic API

    void OnLoad(UISystem.LoadOperation op)
    {

        m_pobjBetPanel = GetComponentInChildren<BetPanel>();
        m_pobjRoller = GetComponentInChildren<RouletteRoller>();
        BroadcastMessage("SetParentRoulette", this, SendMessageOptions.RequireReceiver);
        // Loading stays up until OnAckGetHistory answers.
        op.bInLoading = true;
        {
        
        WWWForm _form = new WWWForm();
        _form.AddField("type", "1");
        _form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
        HttpClient.Instance.Request2("roulette.php?do=getRecords", _form, OnAckGetHistory);
        }
        m_dictBetTable.Clear();
        m_pobjTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
    }

    void OnAckGetHistory(Response2 res)
    {
        if (false == res.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // With no records, a box says so and the screen goes back at once, without waiting for the
        // button.
        if( res.Data["records"].Count <= 0 ){
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer =>
            {
                Alpha_MsgBox _box = layer.GetComponent<Alpha_MsgBox>();
                _box.Init("arcade_g1_no_record", "dialog_sclose");
            });
            UISystem.Instance.Backward(gameObject);
            return;
        }
        m_JsData = res.Data["records"];
        m_dictBetTable.Clear();

        // The first record's antes fill the table; ids and tokens are parsed from their string
        // forms.
        for (int j = 0; j < res.Data["records"][0]["antes"].Count; j++)
        {
            SetBetTable(int.Parse(res.Data["records"][0]["antes"][j]["id"].ToString()), int.Parse(res.Data["records"][0]["antes"][j]["token"].ToString()));
        }
        BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
        UISystem.Instance.OnLoadOK(this.gameObject);
        m_n32CurID = 1;
        m_n32IDMax = res.Data["records"].Count;

        // The hint shows the shown record's number and the total, so the first of 5 records shows
        // 1 and 5.
        m_strlabelHint.Format(m_n32CurID.ToString() ,  m_n32IDMax.ToString());

        UISystem.Instance.OnLoadOK(this.gameObject);
        m_strLabelLeft.Format(res.Data["records"][0]["prize"]["bigPrize"].ToString());
        m_strLabelRight.Format(res.Data["records"][0]["prize"]["token"].ToString());

    }

    void SetBetTable(int id, int bet)
    {
        m_dictBetTable[id] = bet;
    }

    public void Clear(bool newRound)
    {
        Panel.Clear(newRound);
        Roller.Clear(newRound);
    }

    void StartRoll(int index)
    {
        Roller.RollTo(index);
    }




    void OnClickQuit()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// 1-based number of the shown record, which is m_JsData[m_n32CurID - 1]; m_n32IDMax is the
    /// record count.
    /// </summary>
    private int m_n32CurID;
    private int m_n32IDMax;

    void OnClickRight()
    {
        // Stops at the last record. Example with 3 records: from record 2, index 2's bets load,
        // the counter becomes 3 and the labels read index 2; from record 3, nothing happens.
        if( m_n32CurID + 1 > m_n32IDMax ){
            return;
        }
        // Loads the bets of the next record, index m_n32CurID, before the counter goes up, in place
        // of the shown record's, and tells the slots.
        m_dictBetTable.Clear();
        for (int i = 0; i < m_JsData[m_n32CurID]["antes"].Count; i++) 
                {
                    SetBetTable(System.Int32.Parse(m_JsData[m_n32CurID]["antes"][i]["id"].ToString()), System.Int32.Parse(m_JsData[m_n32CurID]["antes"][i]["token"].ToString()));
                }
        BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
        m_n32CurID ++;
        m_strlabelHint.Format(m_n32CurID.ToString(),  m_n32IDMax.ToString()  );
        m_strLabelLeft.Format(m_JsData[m_n32CurID -1]["prize"]["bigPrize"].ToString());
        m_strLabelRight.Format(m_JsData[m_n32CurID -1]["prize"]["token"].ToString());
    }
    void OnClickLeft( ){
        
        // Stops at the first record. Index m_n32CurID - 2 is the previous record, so from record 3
        // index 1 loads and the counter becomes 2.
        if( m_n32CurID - 1 < 1 ){
            return;
        }
        m_dictBetTable.Clear();
        for (int i = 0; i < m_JsData[ m_n32CurID - 2  ]["antes"].Count; i++)
                {
                    SetBetTable(System.Int32.Parse(m_JsData[m_n32CurID - 2]["antes"][i]["id"].ToString()), System.Int32.Parse(m_JsData[m_n32CurID - 2]["antes"][i]["token"].ToString()));
                }
        BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
        m_n32CurID --;
        m_strlabelHint.Format(m_n32CurID.ToString(),  m_n32IDMax.ToString()  );
        m_strLabelLeft.Format(m_JsData[m_n32CurID -1]["prize"]["bigPrize"].ToString());
        m_strLabelRight.Format(m_JsData[m_n32CurID -1]["prize"]["token"].ToString());
    }
       


    /// <summary>
    /// Opens the add-token prefab as a child of this screen at z -50.
    /// </summary>
    void OnAddToken()
    {
        ResourceSystem.Load("GUI/PlayGround/AddTokenInterface", prefab =>
        {
            var _obj = GameObject.Instantiate(prefab) as GameObject;
            _obj.transform.parent = this.gameObject.transform;
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localPosition = new Vector3(0, 0, -50);
        });
    }
}
