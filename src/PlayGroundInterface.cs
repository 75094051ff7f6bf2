/*
 * Game-hall panel that verifies the account with the server and stores the returned exchange rate,
 * token balance and suid in PlayGroundData. It lists the hall's games in a scrolling grid of ten
 * recycled rows. Update moves rows between the ends of the pool as the draggable panel scrolls,
 * rebinding each to the game at its new index and restoring the highlight from m_SelectID.
 * Confirming with game "1" opens the roulette layer, refresh repeats the verification, and other
 * buttons open the add-token, ranking and prize-exchange layers.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PlayGroundInterface : MonoBehaviour {
    public UIGrid m_Grid;
    public UILabel m_labelToken;                                // 游戏币
    public UILabel m_labelCash;                                 // 现金

    /// <summary>
    /// One pooled row with the game index it shows; m_objRecords holds these in ascending,
    /// consecutive index order.
    /// </summary>
    class Item {                                                // 大厅子项
        public int m_n32Index;                                  // 索引
        public GameObject m_pobjGameObject;                     // 游戏物体
    }

    /// <summary>
    /// The hall's game array from the last verify reply; rows whose index falls outside it are
    /// hidden.
    /// </summary>
    private JsonData m_JsData;                                  // 数据结构
    private UIDraggablePanel m_objDraggablePanel;               // 拖动面板
    private UIPanel m_objPanel;                                 // 面板
    List<Item> m_objRecords = new List<Item>();                 // 记录所有游戏的列表

    private float m_fOrignalY;                                  // 初始高度
    /// <summary>
    /// Panel y on the previous frame, compared in Update to find the scroll direction.
    /// </summary>
    private float m_fLastY;                                     // 最后移动到达的高度

    /// <summary>
    /// ID of the selected game as returned by PlayItemPrefab.GetID; null means no selection.
    /// </summary>
    private string m_SelectID;
    // Use this for initialization
    void OnLoad(UISystem.LoadOperation op) {
        m_objDraggablePanel = m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();

        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();

        // Keeps the load open until OnAckVerifyAccount calls OnLoadOK, which it does on failure as
        // well.
        op.bInLoading = true;

        WWWForm form = new WWWForm();
        form.AddField("server", UserPassportData.GameServerIP);
        form.AddField("UserName", UserData.Instance.Info.UserName);
        // OnRefresh builds the same form, so a field changed here needs the same change there.
        form.AddField("Password", UserPassportData.Uid);
        form.AddField("Udid", GameClient.Instance.UDID);
        form.AddField("Devicetoken", string.Empty);
        form.AddField("time", UserPassportData.Timestamp);
        form.AddField("key", UserPassportData.Key);
        form.AddField("Origin", GameClient.Instance.m_strOrigin);

        HttpClient.Instance.Request2("login.php?do=verifyAccount", form, OnAckVerifyAccount);
    }

    private void OnAckVerifyAccount(Response2 res) {
        if (!res.Success) {
            UISystem.Instance.OnLoadOK(gameObject);
            // On failure the panel closes, both on first load and after a refresh.
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // Rows are rebound below, so any earlier selection is dropped.
        m_SelectID = null;

        // 删除子项
        if (m_objRecords.Count != 0) {
            for (int i = 0; i < m_objRecords.Count; i++) {
                Object.Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            // Destroy is deferred to the end of the frame, so the old rows are detached now to
            // keep them out of the Reposition below.
            m_Grid.gameObject.transform.DetachChildren();
        }

        m_JsData = res.Data["hall"]["games"];
        m_labelToken.text = res.Data["hall"]["tokens"].ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        // The add-token and prize-exchange panels opened from here read these values.
        Singleton<PlayGroundData>.Instance.m_n32Exchange = int.Parse(res.Data["hall"]["exchange"].ToString());
        Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["hall"]["tokens"].ToString());
        Singleton<PlayGroundData>.Instance.m_strSuid = res.Data["hall"]["suid"].ToString();

        int len = res.Data["hall"]["games"].Count;
        // Ten rows are made whatever the game count; rows past the last game start inactive and
        // can be rebound while scrolling.
        for (int i = 0; i < 10; i++) {
            ResourceSystem.Load(
    "GUI/PlayGround/PlayItemPrefab", (prefab) => {
        GameObject obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = m_Grid.gameObject.transform;
        // Rows get zero-padded names, e.g. row 7 is "007".
        obj.name = i.ToString("000");
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 0, -2.0f);

        if (i < res.Data["hall"]["games"].Count) {
            obj.GetComponent<PlayItemPrefab>().Init(this, res.Data["hall"]["games"][i]);
        }
        else {
            obj.SetActive(false);
        }

        // 加入列表
        Item item = new Item();
        item.m_n32Index = i;
        item.m_pobjGameObject = obj;
        m_objRecords.Add(item);
    });
        }

        m_Grid.Reposition();
        m_objDraggablePanel.ResetPosition();

        // Scroll offsets in Update are measured from this panel position taken after layout, with
        // the panel back at the top where the rebuilt rows start.
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
        UISystem.Instance.OnLoadOK(gameObject);
    }

    // Update is called once per frame
    void Update() {
        m_labelToken.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        // Each recycling step removes one record and then reads another, so at least two must
        // exist.
        if (m_objRecords.Count < 2) {
            return;
        }

        int index;
        if (m_fLastY < m_objPanel.transform.localPosition.y) {
            float fy = m_objPanel.transform.localPosition.y - m_fOrignalY;
            // Offset in whole cells, truncated toward zero: an offset of 450 with cellHeight 100
            // gives 4.
            index = (int)(fy / (m_Grid.cellHeight));


            m_fLastY = m_objPanel.transform.localPosition.y;

            // Two rows above the first visible one are kept. With 4 the target is 2, so rows 0 and
            // 1 move to the end as 10 and 11; each move raises the first index by one, which ends
            // the loop.
            index -= 2;

            while (m_objRecords[0].m_n32Index < index) {
                Item record;

                record = m_objRecords[0];

                m_objRecords.RemoveAt(0);

                // The moved row goes one index past the current last one and one cell lower, at
                // -index * cellHeight.
                record.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(record);

                record.m_pobjGameObject.transform.localPosition = new Vector3(0, -record.m_n32Index * m_Grid.cellHeight, 0);
                if (record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0) {
                    record.m_pobjGameObject.SetActive(false);
                }
                else {
                    record.m_pobjGameObject.SetActive(true);
                    // Rebinding replaces the row's title, text and collider state but not its
                    // background, so the highlight is set again from the selected ID.
                    record.m_pobjGameObject.GetComponent<PlayItemPrefab>().Init(this, m_JsData[record.m_n32Index]);
                    PlayItemPrefab temp = record.m_pobjGameObject.GetComponent<PlayItemPrefab>();
                    if (temp.GetID() != m_SelectID) {
                        temp.Cancel();
                    }
                    else {
                        temp.Active();
                    }
                }
            }
        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y) {
            float fy = m_objPanel.transform.localPosition.y - m_fOrignalY;
            index = (int)(fy / (m_Grid.cellHeight));


            m_fLastY = m_objPanel.transform.localPosition.y;

            index -= 2;
            // The upper limit is ten rows past the top kept row. At offset 250, index 2 gives 10,
            // so a row at 11 returns to the front as 1.
            index += 10;

            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > index) {
                Item record;

                record = m_objRecords[m_objRecords.Count - 1];

                m_objRecords.RemoveAt(m_objRecords.Count - 1);

                // The moved row takes the index before the current first one and sits one cell
                // higher.
                record.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0, record);

                record.m_pobjGameObject.transform.localPosition = new Vector3(0, -record.m_n32Index * m_Grid.cellHeight, 0);
                if (record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0) {
                    record.m_pobjGameObject.SetActive(false);
                }
                else {
                    record.m_pobjGameObject.SetActive(true);
                    record.m_pobjGameObject.GetComponent<PlayItemPrefab>().Init(this, m_JsData[record.m_n32Index]);
                    PlayItemPrefab temp = record.m_pobjGameObject.GetComponent<PlayItemPrefab>();
                    if (temp.GetID() != m_SelectID) {
                        temp.Cancel();
                    }
                    else {
                        temp.Active();
                    }
                }
            }

        }


        // Stored every frame, whether or not the panel moved.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    // 更新游戏币显示
    public void ChangeTokens() {
        m_labelToken.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
    }

    /// <summary>
    /// Only pooled rows are searched, so an empty id, or a selected game scrolled out of the pool,
    /// yields null.
    /// </summary>
    private GameObject findSelectGameObject(string id) {
        if (string.IsNullOrEmpty(id)) {
            return null;
        }
        for (int i = 0; i < m_objRecords.Count; i++) {
            if (m_objRecords[i] == null) {
                continue;
            }
            if (id == m_objRecords[i].m_pobjGameObject.GetComponent<PlayItemPrefab>().GetID()) {
                return m_objRecords[i].m_pobjGameObject;
            }
        }
        return null;
    }

    public void Select(PlayItemPrefab item) {
        if (item.GetID() == m_SelectID) {
            return;
        }
        // The old row loses its highlight only if it is still pooled; the new ID is stored either
        // way.
        if (item.GetID() != m_SelectID && !string.IsNullOrEmpty(m_SelectID)) {

            GameObject _obj = findSelectGameObject(m_SelectID);
            if (_obj) {
                PlayItemPrefab prefab = _obj.GetComponent<PlayItemPrefab>();
                prefab.Cancel();
            }
        }
        m_SelectID = item.GetID();
        item.Active();
    }

    #region UI Flow
    // 刷新按钮回调
    void OnRefresh() {
        // Repeats the startup verification. OnAckVerifyAccount ends the loading shown here and
        // closes the panel on failure.
        WWWForm form = new WWWForm();
        form.AddField("server", UserPassportData.GameServerIP);
        form.AddField("UserName", UserData.Instance.Info.UserName);
        form.AddField("Password", UserPassportData.Uid);
        form.AddField("Udid", GameClient.Instance.UDID);
        form.AddField("Devicetoken", string.Empty);
        form.AddField("time", UserPassportData.Timestamp);
        form.AddField("key", UserPassportData.Key);
        form.AddField("Origin", GameClient.Instance.m_strOrigin);

        HttpClient.Instance.Request2("login.php?do=verifyAccount", form, OnAckVerifyAccount);
        UISystem.Instance.ShowLoading(gameObject);
    }

    // 获取游戏币
    private void OnAckGetTokens(Response2 res) {
        // Loading ends before the result is checked, so a failed reply closes the panel with the
        // indicator already gone.
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success) {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // The server's token count replaces the stored balance, and the labels update at once.
        Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["token"].ToString());
        ChangeTokens();
    }

    #endregion

    #region Button Clicked

    // 添加币回调
    void OnAddToken() {
        // The add-token popup becomes a child of this panel at z -50, and it reads the exchange
        // rate and suid stored by OnAckVerifyAccount.
        ResourceSystem.Load("GUI/PlayGround/AddTokenInterface", (prefab) => {
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.transform.parent = gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, 0, -50.0f);
        });
    }

    // 返回按钮回调
    void OnClickBack() {
        UISystem.Instance.Backward(gameObject);
    }

    // 排行榜回调
    void OnClickRank() {
        UISystem.Instance.CreateLayer("PlayGround/TokenRankInterface");
    }

    // 兑换回调
    void OnClickExchange() {
        UISystem.Instance.CreateLayer("PlayGround/ExchangeAwardInterface");
    }

    // 确认按钮回调 进入游戏
    void OnClickSure() {
        // Only game ID "1" opens a layer; any other selection, or none, does nothing.
        if (m_SelectID == "1") {
            UISystem.Instance.CreateLayer("PlayGround/Roulette/Roulette");
        }

    }

    #endregion
}
