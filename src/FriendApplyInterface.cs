/*
 * Shows the friend applications sent to the player and lets them accept or reject one at a time.
 * OnLoad requests the application list and shows the current friend count. The reply builds one
 * row per application under the grid, or opens a message box that leaves this screen if the list
 * is empty. Rows report a selection through SetSelectFriend, and OnAgree or OnDelete post the
 * selected uid with an "agree" or "reject" type. A successful reply destroys every row, clears the
 * selection and requests the list again, which rebuilds it through the same handler; an agree also
 * flags the previous screen's friend list to refresh and raises the local count.
 */
using UnityEngine;
using UnityMultiLanguage;

public class FriendApplyInterface : MonoBehaviour
{
    public GameObject m_objLabelFriendCnt;
    public GameObject m_objFriendPanel;
    public GameObject m_objGrids;
    public StringIDLabel m_strLabelFriendCnt;

    private string m_strSelectFriend;
    private GameObject m_objSelectGameObject;
    private GameObject[] m_objFriends;
    private UIGrid m_ObjUIGrid;
    /// <summary>
    /// Screen this one was opened from, set by init; OnAckAgree reads a friendList component from
    /// it, so init must run before an application is agreed.
    /// </summary>
    private GameObject m_objLastInterface;
    /// <summary>
    /// Local friend count, seeded from user data in OnLoad and raised here on each successful
    /// agree; OnAgree checks it against the maximum alongside the shared count.
    /// </summary>
    private int m_n32CurFriendCnt;

    public void init(GameObject obj)
    {
        m_objLastInterface = obj;
    }

    void OnLoad(UISystem.LoadOperation op)
    {
        m_strLabelFriendCnt.stringID = "好友数量";

        // Marks the load as pending; OnAckGetFriendsApply calls OnLoadOK as soon as the reply
        // arrives, whether it succeeded or not.
        op.bInLoading = true;
        m_ObjUIGrid = m_objGrids.GetComponent<UIGrid>();

        HttpClient.Instance.Request("friend.php?do=GetFriendApplys", null, this.OnAckGetFriendsApply);

        UISystem.Instance.ShowLoading(this.gameObject);
        UILabel LableCnt = m_objLabelFriendCnt.GetComponent<UILabel>();
        m_n32CurFriendCnt = UserData.Instance.Friends.FriendCnt;
        LableCnt.text = m_n32CurFriendCnt.ToString() + "/"
                            + UserData.Instance.Info.FriendCountMax.ToString();
    }
    void OnAckGetFriendsApply(Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (!res.Success || res.NetError)
        {
            // 网络出错
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
        if ((null == UserData.Instance.Info)
            && (null == UserData.Instance.Friends))
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        // An empty list shows a notice whose callback leaves this screen; this also happens after
        // the last application is agreed or rejected, since both acks request the list again.
        if (0 == res.Data["FriendApplys"].Count)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (GameObject layer) =>
            {
                Alpha_MsgBox NoSentApplyBox = layer.GetComponent<Alpha_MsgBox>();
                NoSentApplyBox.Init("当前无人向您发送好友申请", "dialog_sclose");
                NoSentApplyBox.SetCallback(this.OnPopWindow_NoFriendApply);
            });

            return;
        }

        m_objFriends = new GameObject[res.Data["FriendApplys"].Count];
        for (int i = 0; i < m_objFriends.Length; ++i)
        {
            GameObject objFriendApply
                = GameObject.Instantiate(m_objFriendPanel) as GameObject;
            objFriendApply.transform.parent = m_objGrids.transform;
            objFriendApply.transform.localScale = Vector3.one;
            objFriendApply.transform.localPosition = new Vector3(0, 0, -1);
            friendPanelControl_black script
                = objFriendApply.GetComponent<friendPanelControl_black>();
            // Init_ gets the index, the application's JSON, this screen's name and this object;
            // the object it returns is what the acks later destroy.
            m_objFriends[i] = script.Init_(i,
                                      res.Data["FriendApplys"][i],
                                      "FriendApplyInterface",
                                      this.gameObject);
        }
        m_ObjUIGrid.Reposition();
        // On the next tick the scroll panel is reset and the grid laid out again, after the rows
        // just created exist.
        GameClient.Instance.NextTick(this.RefreshFriendList);
    }

    void OnPopWindow_NoFriendApply(int ret)
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void RefreshFriendList()
    {
        // The draggable panel is expected on the grid's parent object.
        UIDraggablePanel panel = this.m_objGrids.transform.parent.
                                        GetComponent<UIDraggablePanel>();
        panel.ResetPosition();
        m_ObjUIGrid.Reposition();
    }

    public void SetSelectFriend(string Uid, GameObject obj)
    {
        // Choosing a different row restores the previous row's colour; choosing the same row again
        // leaves it as is.
        if (m_objSelectGameObject)
        {
            if (m_objSelectGameObject != obj)
            {
                friendPanelControl_black SelectScript =
                m_objSelectGameObject.GetComponent<friendPanelControl_black>();
                SelectScript.PrimaryColor();
            }

        }

        m_strSelectFriend = Uid;
        m_objSelectGameObject = obj;
    }

    void OnClickBackButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnAgree()
    {
        if ((null == UserData.Instance.Info) || (null == UserData.Instance.Friends))
        {
            return;
        }
        // Three guards stop the request without a message: the shared count exactly at the
        // maximum, the local count at or above it, and a null or empty selection.
        if (UserData.Instance.Info.FriendCountMax == UserData.Instance.Friends.FriendCnt)
        {
            DebugLog.Log("FriendCountMax == CurFriendCnt");
            return;
        }
        if (m_n32CurFriendCnt >= UserData.Instance.Info.FriendCountMax)
        {
            return;
        }
        if ((null == m_strSelectFriend) || (string.Empty == m_strSelectFriend))
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("ApplyUid", m_strSelectFriend);
        form.AddField("type", "agree");
        HttpClient.Instance.Request("friend.php?do=DisposeFriendApply", form, this.OnAckAgree);
        UISystem.Instance.ShowLoading(this.gameObject);
    }
    void OnAckAgree(Response res)
    {
        // On failure only the loading indicator is cleared; rows and selection are kept as they
        // were.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            DebugLog.Log("agree friend apply failure");
            return;
        }
        // Every row is destroyed, not just the accepted one; the list request at the end rebuilds
        // them, and its handler clears the loading indicator.
        if (m_objFriends != null)
        {
            for (int i = 0; i < m_objFriends.Length; ++i)
            {
                Destroy(m_objFriends[i]);
            }
        }
        friendList script = m_objLastInterface.GetComponent<friendList>();
        script.setRefresh(true);
        UILabel LableCnt = m_objLabelFriendCnt.GetComponent<UILabel>();
        // Example: at 4 of a 20 maximum, a successful agree shows 5/20 before the list reloads.
        m_n32CurFriendCnt++;
        LableCnt.text = m_n32CurFriendCnt.ToString() + "/"
                            + UserData.Instance.Info.FriendCountMax.ToString();

        m_objFriends = null;
        m_strSelectFriend = null;
        m_objSelectGameObject = null;
        HttpClient.Instance.Request("friend.php?do=GetFriendApplys", null, OnAckGetFriendsApply);
    }
    void OnDelete()
    {
        if ((null == m_strSelectFriend) || (string.Empty == m_strSelectFriend))
        {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("ApplyUid", m_strSelectFriend);
        form.AddField("type", "reject");
        HttpClient.Instance.Request("friend.php?do=DisposeFriendApply", form, OnAckDelete);
        UISystem.Instance.ShowLoading(this.gameObject);
    }
    void OnAckDelete(Response res)
    {
        // Same reset and reload as OnAckAgree, but the friend count and the previous screen are
        // left untouched.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            DebugLog.Log("delete friend apply failure");
            return;
        }
        if (m_objFriends != null)
        {
            for (int i = 0; i < m_objFriends.Length; ++i)
            {
                Destroy(m_objFriends[i]);
            }
        }
        m_objFriends = null;
        m_strSelectFriend = null;
        m_objSelectGameObject = null;
        HttpClient.Instance.Request("friend.php?do=GetFriendApplys", null, OnAckGetFriendsApply);
    }
}
