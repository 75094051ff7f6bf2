/*
 * Prize-exchange panel that lists prizes in a scrolling grid backed by a fixed pool of ten row
 * objects. Loading requests the prize list, and the reply rebuilds the pool. Update then recycles
 * rows as the draggable panel moves, rebinding each to the prize at its new index and restoring
 * the highlight from m_SelectID. Buying posts the selected ID. On success it clears the selection,
 * takes the new token balance from the server and requests the list again through the same
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ExchangeAwardInterface : MonoBehaviour {
    public UIGrid m_Grid;
    public UILabel m_labelTokens;                               // 游戏币
    public UILabel m_labelCash;                                 // 现金

    /// <summary>
    /// One pooled row holding the prize index it currently shows and its object; m_objRecords keeps
    /// these in ascending, consecutive index order.
    /// </summary>
    class Item {                                                // 大厅子项
        public int m_n32Index;                                  // 索引
        public GameObject m_pobjGameObject;                     // 游戏物体
    }

    /// <summary>
    /// The prize array from the last list reply; rows whose index falls outside it are hidden.
    /// </summary>
    private JsonData m_JsData;                                  // 数据结构
    private UIDraggablePanel m_objDraggablePanel;               // 拖动面板
    private UIPanel m_objPanel;                                 // 面板

    List<Item> m_objRecords = new List<Item>();                 // 记录所有游戏的列表
    private float m_fOrignalY;                                  // 初始高度
    /// <summary>
    /// Panel y from the previous frame, compared in each Update to tell the scroll direction.
    /// </summary>
    private float m_fLastY;                                     // 最后移动到达的高度

    /// <summary>
    /// ID of the selected prize, matched against TokenAwardPrefab.GetID; null or empty means
    /// nothing is selected.
    /// </summary>
    private string m_SelectID;



    // Use this for initialization
    void OnLoad(UISystem.LoadOperation op) {
        m_objDraggablePanel = m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();

        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();

        // Marks the load as still running; OnAckGetPrizeList calls OnLoadOK to finish it, on
        // failure too.
        op.bInLoading = true;

        HttpClient.Instance.Request2("login.php?do=getPrizeList", null, OnAckGetPrizeList);
    }

    // 获得大奖
    private void OnAckGetPrizeList(Response2 res) {
        if (!res.Success) {
            UISystem.Instance.OnLoadOK(gameObject);
            // A failed list request closes this panel, and that includes the reload after a
            // purchase.
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // 删除子项
        if (m_objRecords.Count != 0) {
            for (int i = 0; i < m_objRecords.Count; i++) {
                Object.Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            // Destroy takes effect only after the current frame, so the old rows are detached now
            // to keep them out of the grid's Reposition below.
            m_Grid.gameObject.transform.DetachChildren();
        }

        m_JsData = res.Data["prizeList"];
        DebugLog.Log(m_JsData.ToJson());

        // The pool has ten rows whatever the list length; rows past the end of the list start
        // inactive so they can be rebound while scrolling.
        for (int i = 0; i < 10; i++) {
            ResourceSystem.Load(
    "GUI/PlayGround/TokenAwardPrefab", (prefab) => {
        GameObject obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = m_Grid.gameObject.transform;
        // Rows are named by zero-padded index, e.g. 3 gives "003".
        obj.name = i.ToString("000");
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 0, -2.0f);

        if (i < res.Data["prizeList"].Count) {
            obj.GetComponent<TokenAwardPrefab>().Init(this, res.Data["prizeList"][i]);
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

        // Scroll offsets in Update are measured from this panel position taken after the grid is
        // laid out, with the panel back at the top where the rebuilt rows start.
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
        UISystem.Instance.OnLoadOK(gameObject);
    }

    // Update is called once per frame
    void Update() {
        m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        // Each recycling step removes one record and then reads a neighbour, so at least two
        // records must exist.
        if (m_objRecords.Count < 2) {
            return;
        }

        int index;
        if (m_fLastY < m_objPanel.transform.localPosition.y) {
            float fy = m_objPanel.transform.localPosition.y - m_fOrignalY;
            // Scroll offset in whole rows, truncated toward zero, e.g. an offset of 450 with
            // cellHeight 100 gives 4.
            index = (int)(fy / (m_Grid.cellHeight));


            m_fLastY = m_objPanel.transform.localPosition.y;

            // Rows from two above the first visible one are kept. With index 4 the target is 2, so
            // rows 0 and 1 move to the end as 10 and 11, and each move raises the first index by
            // one until the loop stops.
            index -= 2;

            while (m_objRecords[0].m_n32Index < index) {
                Item record;

                record = m_objRecords[0];

                m_objRecords.RemoveAt(0);

                // Each moved row takes the index after the current last one and is placed at
                // -index * cellHeight, one cell below it.
                record.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(record);

                record.m_pobjGameObject.transform.localPosition = new Vector3(0, -record.m_n32Index * m_Grid.cellHeight, 0);
                // An index past the data or below zero hides the row; otherwise the row is rebound
                // and gets the selected or unselected look by comparing IDs.
                if (record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0) {
                    record.m_pobjGameObject.SetActive(false);
                }
                else {
                    record.m_pobjGameObject.SetActive(true);
                    record.m_pobjGameObject.GetComponent<TokenAwardPrefab>().Init(this, m_JsData[record.m_n32Index]);
                    TokenAwardPrefab temp = record.m_pobjGameObject.GetComponent<TokenAwardPrefab>();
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
            // The last kept index is ten rows past the first kept one. At offset 250 (index 2) it
            // is 10, so a row at 11 moves to the front as 1.
            index += 10;

            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > index) {
                Item record;

                record = m_objRecords[m_objRecords.Count - 1];

                m_objRecords.RemoveAt(m_objRecords.Count - 1);

                // The moved row takes the index before the current first one and one cell higher.
                record.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0, record);

                record.m_pobjGameObject.transform.localPosition = new Vector3(0, -record.m_n32Index * m_Grid.cellHeight, 0);
                if (record.m_n32Index >= m_JsData.Count || record.m_n32Index < 0) {
                    record.m_pobjGameObject.SetActive(false);
                }
                else {
                    record.m_pobjGameObject.SetActive(true);
                    record.m_pobjGameObject.GetComponent<TokenAwardPrefab>().Init(this, m_JsData[record.m_n32Index]);
                    TokenAwardPrefab temp = record.m_pobjGameObject.GetComponent<TokenAwardPrefab>();
                    if (temp.GetID() != m_SelectID) {
                        temp.Cancel();
                    }
                    else {
                        temp.Active();
                    }
                }
            }

        }


        // Recorded again every frame, whether or not the panel moved.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    /// <summary>
    /// Searches only the pooled rows, so it returns null when the id is empty or the selected prize
    /// is scrolled out of the pool.
    /// </summary>
    private GameObject findSelectGameObject(string id) {
        if (string.IsNullOrEmpty(id)) {
            return null;
        }
        for (int i = 0; i < m_objRecords.Count; i++) {
            if (m_objRecords[i] == null) {
                continue;
            }
            if (id == m_objRecords[i].m_pobjGameObject.GetComponent<TokenAwardPrefab>().GetID()) {
                return m_objRecords[i].m_pobjGameObject;
            }
        }
        return null;
    }

    public void Select(TokenAwardPrefab item) {
        // Choosing the selected prize again does nothing. Otherwise the previous row, if still
        // pooled, loses its highlight before the new ID is stored.
        if (item.GetID() == m_SelectID) {
            return;
        }
        if (item.GetID() != m_SelectID && !string.IsNullOrEmpty(m_SelectID)) {

            GameObject _obj = findSelectGameObject(m_SelectID);
            if (_obj) {
                TokenAwardPrefab prefab = _obj.GetComponent<TokenAwardPrefab>();
                prefab.Cancel();
            }
        }
        m_SelectID = item.GetID();
        item.Active();
    }

    #region Button Clicked

    // 添加币回调
    void OnAddToken() {
        // The add-token popup becomes a child of this panel, placed at z -50 rather than at the
        // rows' -2.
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

    // 兑换回调
    void OnClickBuy() {

        // Without a selection a message box is shown and nothing is sent.
        if (string.IsNullOrEmpty(m_SelectID)) {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
                Alpha_MsgBox msg_box = layer.GetComponent<Alpha_MsgBox>();
                msg_box.Init("请先选择商品", "dialog_sclose");
            });

            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("id", m_SelectID);
        form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);

        HttpClient.Instance.Request2("login.php?do=buyPrize", form, OnAckBuy);
        UISystem.Instance.ShowLoading(gameObject);
    }

    private void OnAckBuy(Response2 res) {

        if (!res.Success) {
            // A failed purchase only ends the loading indicator; the selection and the list stay
            // as they were.
            UISystem.Instance.OnLoadOK(gameObject);
            return;
        }

        GameObject _obj = findSelectGameObject(m_SelectID);
        if (_obj) {
            TokenAwardPrefab prefab = _obj.GetComponent<TokenAwardPrefab>();
            prefab.Cancel();
        }

        // The selection is cleared before the list is reloaded, so no row comes back highlighted.
        m_SelectID = null;

        UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", (layer) => {

            Agree_Cancel_MsgBox msg_box = layer.GetComponent<Agree_Cancel_MsgBox>();

            msg_box.Init("奖品兑换成功");
        });

        // The server's remaining balance replaces the local token count outright.
        Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["leftToken"].ToString());
        m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();

        // The loading indicator started in OnClickBuy stays until this reply reaches
        // OnAckGetPrizeList.
        HttpClient.Instance.Request2("login.php?do=getPrizeList", null, OnAckGetPrizeList);
    }
    #endregion
}
