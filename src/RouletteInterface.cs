/*
 * Runs one table of a timed roulette game against a server: it opens the table, takes bets while
 * betting is open, sends them when betting locks, asks for the prize some seconds later and rolls
 * the wheel to it. A Status value drives Update. Stat_Open counts m_fLeftTime down to zero and
 * calls Lock. Stat_Lock waits until m_fLeftTime falls to m_fLockTime and then requests the prize.
 * Stat_WaitResult holds until the answer starts the roll, and OnRollStop stores the new balance
 * and schedules BeginRound for the next round. Bets live in m_dictBetTable, keyed by slot id, and
 * child slots read that table when told OnRefreshTokens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class RouletteInterface : MonoBehaviour {

    /// <summary>
    /// Stat_OffLine is the value m_eCurrState holds before Open sets a state, since it is the
    /// enum's zero; only Stat_Open lets Bet change the table.
    /// </summary>
    private enum Status {
        Stat_OffLine = 0,
        Stat_Open,
        Stat_Lock,
        Stat_WaitResult,
        Stat_Result,
        Stat_Close
    }

    /// <summary>
    /// Length in seconds of the lock phase; once Open succeeds, the server's interval replaces it.
    /// </summary>
    public float IdleTime = 15f;
    Status m_eCurrState;
    /// <summary>
    /// Bets of the current round, mapping slot bet id to the tokens staked on it; slots read this
    /// dictionary directly.
    /// </summary>
    public Dictionary<int, int> m_dictBetTable = new Dictionary<int, int>();
    //UI 
    public StringIDLabel m_pobjTimeCounter;
    public UILabel m_pobjTokens;
    // Bet Token List from local
    int[] m_szTokens = {10, 50, 100, 500};

    int m_nBetLimit;
    int m_nRoundID;
    /// <summary>
    /// Balance shown during a round, lowered by each Bet before the server confirms anything.
    /// </summary>
    int m_n32TempTokens;
    /// <summary>
    /// Seconds left in the current phase; Update lowers it every frame in every state.
    /// </summary>
    float m_fLeftTime;
    /// <summary>
    /// Threshold that m_fLeftTime must fall to during the lock before the prize is requested.
    /// </summary>
    float m_fLockTime;
    /// <summary>
    /// Previous round's table object, kept by BeginRound when it swaps in a new one.
    /// </summary>
    Dictionary<int, int> m_dictLastBets;

    BetPanel m_pobjBetPanel;
    RouletteRoller m_pobjRoller;

#region Battle Logic API
    public bool CanBet { 
        get { return m_eCurrState == Status.Stat_Open; } 
    }
    public int CurrToken {
        get { return m_szTokens[m_pobjBetPanel.CurrentToken]; }
    }
    public BetPanel Panel {
        get { return m_pobjBetPanel; }
    }
    public RouletteRoller Roller {
        get { return m_pobjRoller; }
    }
#endregion Battle Logic API

    /// <summary>
    /// Hands this interface to every child that has SetParentRoulette and keeps the loading screen
    /// up until a request answer calls OnLoadOK. In a local test the table opens only after
    /// OnTestLogin succeeds.
    /// </summary>
    void OnLoad(UISystem.LoadOperation op) {

        m_pobjBetPanel = GetComponentInChildren<BetPanel>();
        m_pobjRoller = GetComponentInChildren<RouletteRoller>();
        BroadcastMessage("SetParentRoulette", this, SendMessageOptions.RequireReceiver);
        op.bInLoading = true;
        if (false == GameClient.Instance.IsLocalTest) {
            Open();
        }
    }

    /// <summary>
    /// Verifies the account and fills the shared exchange, token and suid values that Open sends,
    /// then opens the table; a failed answer only ends loading.
    /// </summary>
    void OnTestLogin() {
        WWWForm _form2 = new WWWForm();
        _form2.AddField("server", UserPassportData.GameServerIP);
        _form2.AddField("UserName", UserPassportData.UserName);
        _form2.AddField("Password", UserPassportData.Uid);
        _form2.AddField("Udid", GameClient.Instance.UDID);
        _form2.AddField("Devicetoken", string.Empty);
        _form2.AddField("time",UserPassportData.Timestamp);
        _form2.AddField("key", UserPassportData.Key);
        _form2.AddField("Origin", GameClient.Instance.m_strOrigin);
        HttpClient.Instance.Request2("login.php?do=verifyAccount", _form2, ret => {
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (false == ret.Success) {
                return;
            }
            Singleton<PlayGroundData>.Instance.m_n32Exchange = int.Parse(ret.Data["hall"]["exchange"].ToString());
            Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(ret.Data["hall"]["tokens"].ToString());
            Singleton<PlayGroundData>.Instance.m_strSuid = ret.Data["hall"]["suid"].ToString();
            DebugLog.Log("RouletteInterface Test Login Playground Server OK!");
            Open();
        });
    }

    void Open() {
        // Clearing first means the antes restored below are the only bets in the table.
        m_dictBetTable.Clear();
        m_pobjTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();

        WWWForm _form = new WWWForm();
        _form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
        HttpClient.Instance.Request2("roulette.php?do=openRoulette", _form, ret => {
            UISystem.Instance.OnLoadOK(this.gameObject);
            if (false == ret.Success) {
                UISystem.Instance.Backward(gameObject);
                return;
            }
            DebugLog.Log("Roulette Open, " + ret.Data.ToJson());
            // A stats field with any value other than 1 stops here; the box leaves the screen when
            // its button is pressed.
            if (ret.Data["stats"] != null && false == ret.Data["stats"].Equals(1)) {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer => {
                    Alpha_MsgBox _box = layer.GetComponent<Alpha_MsgBox>();
                    _box.Init("arcade_10007", "dialog_sclose");
                    _box.SetCallback((btn) => { 
                        UISystem.Instance.Backward(gameObject); 
                    });
                });
                return;
            }
            IdleTime = int.Parse(ret.Data["interval"].ToString());

            m_nBetLimit = int.Parse(ret.Data["limit"].ToString());
            m_nRoundID = (int)ret.Data["id"];
            m_fLeftTime = (int)ret.Data["lefttime"];
            int _waittime = int.Parse(ret.Data["waittime"].ToString());
            // A positive waittime means betting is already over: Lock sets m_fLeftTime to
            // IdleTime, so the wait is written after it. Otherwise the round opens now.
            if (_waittime > 0) {
                Lock();
                m_fLeftTime = _waittime;
            } else {
                BeginRound();
            }

            // This runs after BeginRound has swapped in a fresh table, so restored bets land in
            // the table the round uses; entries with zero or negative tokens are skipped.
            if (false == ret.Data["antes"].Equals(-1)) {
                for (int i = 0; i < ret.Data["antes"].Count; i++) {
                    int _bet = (int)ret.Data["antes"][i]["token"];
                    if (_bet <= 0) {
                        continue;
                    }
                    m_dictBetTable[(int)ret.Data["antes"][i]["id"]] = _bet;
                }
                BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
            }
        });
    }

    void SetBetTable(int id, int bet) {
        m_dictBetTable[id] = bet;
    }

    void Update() {
        
        m_fLeftTime -= Time.deltaTime;
        if (m_eCurrState == Status.Stat_Open) {
            // Shows hours, minutes and seconds; for example, 3725 seconds left shows 01:02:05.
            m_pobjTimeCounter.text = ((int)(m_fLeftTime / 3600)).ToString("00") + ":" + ((int)(m_fLeftTime / 60) % 60).ToString("00") + ":" + ((int)(m_fLeftTime % 60)).ToString("00");
            if (m_fLeftTime <= 0) {
                Lock();
            } 
        } else if (m_eCurrState == Status.Stat_Lock) {
            if (m_fLeftTime <= m_fLockTime) {
                DebugLog.Log("Round " + m_nRoundID + " getting result");
                WWWForm _form = new WWWForm();
                _form.AddField("id", m_nRoundID);
                _form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
                UISystem.Instance.ShowLoading(this.gameObject);
                HttpClient.Instance.Request2("roulette.php?do=getPrize", _form, ret => {
                    UISystem.Instance.OnLoadOK(this.gameObject);
                    DebugLog.Log("Round " + m_nRoundID + " get result, " + ret.Data.ToJson());
                    if (false == ret.Success) {
                        // Error, retry after 3sec
                        m_eCurrState = Status.Stat_Lock;
                        m_fLeftTime = m_fLockTime + 3f;
                        return;
                    }
                    DebugLog.Log("Round " + m_nRoundID + " Roll to " + ret.Data["prize"]["id"]);
                    // The answer also carries the next round's id and open time and the balance
                    // after the prize, which OnRollStop shows once the wheel stops.
                    m_nRoundID = (int)ret.Data["nextId"];
                    m_fLeftTime = (int)ret.Data["nextTime"];
                    m_n32TempTokens = int.Parse(ret.Data["leftToken"].ToString());
                    // The prize id minus 101 is the roller index: prize 101 gives 0, and 105 gives
                    // 4.
                    StartRoll(int.Parse(ret.Data["prize"]["id"].ToString()) - 101);
                });
                // Set right after sending, so the following frames do not send the request again
                // while the answer is pending.
                m_eCurrState = Status.Stat_WaitResult;
            }
        } else if (m_eCurrState == Status.Stat_Result) {

        }
    }

    public void Clear(bool newRound) {
        Panel.Clear(newRound);
        Roller.Clear(newRound);
    }

    /// <summary>
    /// Resets board and roller for a new round; a negative round id closes the table and leaves the
    /// screen on the box's button.
    /// </summary>
    public void BeginRound() {
        Clear(true);
        if (m_nRoundID < 0) {
            m_eCurrState = Status.Stat_Close;
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer => {
                Alpha_MsgBox _box = layer.GetComponent<Alpha_MsgBox>();
                _box.Init("arcade_10007", "dialog_sclose");
                _box.SetCallback((btn) => { 
                    UISystem.Instance.Backward(gameObject); 
                });
            });
            return;
        }
        // The round starts from the stored balance. The old table object moves to m_dictLastBets
        // and a new one is made, so holders of the old reference still see last round's bets.
        m_n32TempTokens = Singleton<PlayGroundData>.Instance.m_n32Tokens;
        m_dictLastBets = m_dictBetTable;
        m_dictBetTable = new Dictionary<int, int>();
        m_eCurrState = Status.Stat_Open;
        DebugLog.Log("Round " + m_nRoundID + " Open");
    }

    /// <summary>
    /// Adds one CurrToken stake to a slot and returns that slot's total. It returns 0 when betting
    /// is closed, and the unchanged total when the balance is short. Example: with a balance of 120
    /// and a stake of 100, the first click leaves 20 and returns 100, and a second click returns
    /// 100 again.
    /// </summary>
    public int Bet(int betID) {
        if (!CanBet) {
            return 0;
        }
        int _bet = 0;
        m_dictBetTable.TryGetValue(betID, out _bet);
        if (m_n32TempTokens < CurrToken) {
            return _bet;
        }
        m_n32TempTokens -= CurrToken;
        _bet += CurrToken;
        m_dictBetTable[betID] = _bet;
        m_pobjTokens.text = m_n32TempTokens.ToString();
        return _bet;
    }

    public void Lock() {
        m_eCurrState = Status.Stat_Lock;
        Panel.Lock();
        // Random.Range gives a value from IdleTime/2 to IdleTime+1. With IdleTime 15 that is 7.5
        // to 16, so m_fLockTime is -1 to 7.5 and the prize request follows 7.5 to 16 seconds after
        // locking.
        m_fLockTime = IdleTime - UnityEngine.Random.Range(IdleTime / 2, IdleTime + 1);
        m_fLeftTime = IdleTime;
        DebugLog.Log("Round " + m_nRoundID + " Lock");
        // Bets are sent only when there are some, as a JSON array of objects holding id and token.
        if (m_dictBetTable.Count > 0) {// send bet list to server
            WWWForm _form = new WWWForm();
            _form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
            JsonData _antes = JsonMapper.ToObject("[]");
            foreach (var _pair in m_dictBetTable) {
                JsonData _data = JsonMapper.ToObject("{}");
                _data["id"] = _pair.Key;
                _data["token"] = _pair.Value;
                _antes.Add(_data);
            }
            _form.AddField("antes", _antes.ToJson());
            HttpClient.Instance.Request2("roulette.php?do=setAnte", _form, ret => {
                    // On failure, the shown bets are cleared and the label goes back to the stored
                    // balance; on success, the stored balance becomes the server's leftToken.
                    if (false == ret.Success) {
                        Clear(false);
                        m_pobjTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
                        return;
                    }
                Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(ret.Data["leftToken"].ToString());
            });
        }
    }

    void StartRoll(int index) {
        Roller.RollTo(index);
    }

    public void OnRollStop() {
        m_eCurrState = Status.Stat_Result;
        // The balance the prize answer gave is the one the next round starts from.
        Singleton<PlayGroundData>.Instance.m_n32Tokens = m_n32TempTokens;
        m_pobjTokens.text = m_n32TempTokens.ToString();
        // BeginRound is handed to NextTick with a 6 second delay; until then the state stays
        // Stat_Result, which Update leaves alone.
        GameClient.Instance.NextTick(BeginRound, 6f);
    }

    void OnClickQuit() {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Loads the add-token prefab as a child of this screen, at unit scale and z -50.
    /// </summary>
    void OnAddToken() {
        ResourceSystem.Load("GUI/PlayGround/AddTokenInterface", prefab => {
            GameObject _obj = Instantiate(prefab) as GameObject;
            _obj.transform.parent = this.gameObject.transform;
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localPosition = new Vector3(0, 0, -50);
        });
    }

    void OnMyRecords() {
        UISystem.Instance.CreateLayer("PlayGround/Roulette/RouletteRecords");
    }

    void OnClickRecords() {
        UISystem.Instance.CreateLayer("PlayGround/Roulette/RouletteMyRecords");
    }
}
