using UnityEngine;

/// <summary>
/// The friend list screen: shows the friend count, fetched again when asked to refresh, and opens
/// the friend requests, handing itself to them.
/// </summary>
public class friendList : MonoBehaviour
{
    public UILabel m_labelFriendCnt;

    private bool m_bRefresh = true;

    public void setRefresh(bool refresh)
    {
        m_bRefresh = refresh;
    }

    void Update()
    {
        if (!m_bRefresh)
        {
            return;
        }
        m_bRefresh = false;
        HttpClient.Instance.Request("user.php?do=GetUserinfo", null, OnAckUserInfo);
    }

    void OnAckUserInfo(Response res)
    {
        if (!res.Success)
        {
            return;
        }
        UserData.Instance.Read(res.Data["user"]);
        m_labelFriendCnt.text = UserData.Instance.Friends.FriendCnt + "/" + UserData.Instance.Info.FriendCountMax;
    }

    void OnClickApply()
    {
        GameObject layer = UISystem.Instance.CreateLayer("Society/friend/FriendApplyInterface");
        layer.GetComponent<FriendApplyInterface>().init(gameObject);
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
