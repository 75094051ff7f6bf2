/*
 * Shows the token ranking list with a pool of ten reusable rows that are moved and refilled as the
 * list scrolls. OnLoad shows the token and cash totals and posts a rank request. The reply stores
 * the remaining tokens and the rank JSON and loads ten row prefabs, each bound to a rank entry or
 * hidden. Update refreshes the totals each frame and, when the panel moves, moves rows from one
 * end of the pool to the other, so a row's index decides both its position and its data.
 * OnClickTop resets the pool to indices 0 to 9 and the panel to its starting position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityMultiLanguage;
using LitJson;

public class TokenRankInterface : MonoBehaviour
{
    #region public member
    public UIGrid m_Grid;
    public UILabel m_labelTokens;
    public UILabel m_labelCash;
    #endregion

    #region private member
    GameObject[] m_objs;
    JsonData m_JsData;
    UIDraggablePanel m_objDraggablePanel;
    UIPanel m_objPanel;
    /// <summary>
    /// Panel y recorded after layout, and the y seen last frame; scroll offset is measured from the
    /// first, direction from the second.
    /// </summary>
    float m_fOrignalY, m_fLastY;

    /// <summary>
    /// A pooled row and the rank index it shows; m_objRecords is kept in ascending index order, and
    /// recycling only takes rows from its two ends.
    /// </summary>
    class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }
    List<Item> m_objRecords = new List<Item>();
    #endregion

    #region private method
    void OnLoad(UISystem.LoadOperation op)
    {
        m_objDraggablePanel = m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
		m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        // Marks the load as pending; OnAckRank calls OnLoadOK on both its failure and success
        // paths.
        op.bInLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("type", "0");
        form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);
        HttpClient.Instance.Request2("roulette.php?do=getRankList", form, OnAckRank);
    }
    void OnAckRank(Response2 res)
    {
        if (!res.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // A repeated reply discards the old rows; DetachChildren unparents them at once, since
        // Destroy only takes effect at the end of the frame.
        if (m_objRecords.Count != 0)
        {
            for (int i = 0; i < m_objRecords.Count; ++i)
            {
                UnityEngine.Object.Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            m_Grid.gameObject.transform.DetachChildren();
        }

        Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["leftToken"].ToString());

        m_JsData = res.Data["ranks"];
        // Ten rows are always created; rows past the end of the rank list are hidden.
        for (int i = 0; i < 10; ++i)
        {
            ResourceSystem.Load("GUI/PlayGround/TokenRankTargetPrefab", (UnityEngine.Object prefab) =>
            {
                GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
                obj.transform.parent = m_Grid.gameObject.transform;
                // Zero-padded names, e.g. index 3 becomes "003", so names sort in index order.
                obj.name = i.ToString("000");
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0, 0, -2);
                if (i < res.Data["ranks"].Count)
                {
                    obj.GetComponent<TokenRankTargetPrefab>().Init(this, res.Data["ranks"][i]);
                }
                else
                {
                    obj.SetActive(false);
                }
                Item item = new Item();
                item.m_n32Index = i;
                item.m_pobjGameObject = obj;
                m_objRecords.Add(item);
            });
        }
        m_Grid.Reposition();
        // This y is the baseline for every later scroll offset in Update.
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_fOrignalY;
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void Update()
    {
		m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        // Recycling reads both ends of the pool, so it needs at least two rows.
        if (m_objRecords.Count < 2)
        {
            return;
        }
        if (m_fLastY < m_objPanel.transform.localPosition.y)
        {
            //向下滚动
            float fOff = m_objPanel.transform.localPosition.y - m_fOrignalY;
            // Example: cell height 100 and offset 450 give 4 rows passed, minus a 2-row margin, so
            // rows with index below 2 move to the end.
            int n32Off = (int)(fOff / m_Grid.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            n32Off -= 2;
            while (m_objRecords[0].m_n32Index < n32Off)
            {
                Item item = m_objRecords[0];
                m_objRecords.RemoveAt(0);
                // The moved row takes the index after the current last, and is placed directly at
                // -index times cellHeight rather than through the grid.
                item.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(item);
                item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_Grid.cellHeight, 0);
                // Indices outside the rank data are hidden instead of bound.
                if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<TokenRankTargetPrefab>().Init(this, m_JsData[item.m_n32Index]);
                }
            }
        }
        else if (m_fLastY > m_objPanel.transform.localPosition.y)
        {
            //向上滚动
            float fOff = m_objPanel.transform.localPosition.y - m_fOrignalY;
            int n32Off = (int)(fOff / m_Grid.cellHeight);
            m_fLastY = m_objPanel.transform.localPosition.y;
            n32Off -= 2;
            // Upper limit is the passed-row count minus the margin plus the pool size; with offset
            // 450 and height 100 that is 12, and rows above it move to the front.
            n32Off += 10;
            while (m_objRecords[m_objRecords.Count - 1].m_n32Index > n32Off)
            {
                Item item = m_objRecords[m_objRecords.Count - 1];
                m_objRecords.RemoveAt(m_objRecords.Count - 1);
                item.m_n32Index = m_objRecords[0].m_n32Index - 1;
                m_objRecords.Insert(0, item);
                item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_Grid.cellHeight, 0);
                if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<TokenRankTargetPrefab>().Init(this, m_JsData[item.m_n32Index]);
                }
            }
        }
        // Stored every frame, so the next comparison only sees this frame's movement.
        m_fLastY = m_objPanel.transform.localPosition.y;
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    void OnClickMyRank()
    {
        
    }

    void OnClickTop()
    {
        // Any spring animation on the panel is turned off before the panel is moved back.
        if (m_objPanel.gameObject.GetComponent<SpringPanel>())
        {
            m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        // Expects the ten pooled rows OnAckRank creates, and gives them indices 0 to 9 in pool
        // order.
        for (int i = 0; i < 10; ++i)
        {
            m_objRecords[i].m_n32Index = i;
            m_objRecords[i].m_pobjGameObject.name = i.ToString("000");
            if (i < m_JsData.Count)
            {
                m_objRecords[i].m_pobjGameObject.SetActive(true);
                m_objRecords[i].m_pobjGameObject.GetComponent<TokenRankTargetPrefab>().Init(this, m_JsData[i]);
            }
            else
            {
                m_objRecords[i].m_pobjGameObject.SetActive(false);
            }
        }
        m_Grid.Reposition();
        m_objPanel.transform.localPosition = new Vector3(m_objPanel.transform.localPosition.x,
                                                         m_fOrignalY,
                                                         m_objPanel.transform.localPosition.z);
        // The clip offset returns to zero while its size is kept, to match the panel moved back to
        // the baseline y.
        m_objPanel.clipRange = new Vector4(0,
                                           0,
                                           m_objPanel.clipRange.z,
                                           m_objPanel.clipRange.w);
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;

    }
    void OnAddToken()
    {
        ResourceSystem.Load("GUI/PlayGround/AddTokenInterface", (UnityEngine.Object prefab) =>
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
            // Adds the token purchase layer as a child of this screen at z -50.
            obj.transform.parent = this.gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, 0, -50);
        });
    }
    #endregion
}
