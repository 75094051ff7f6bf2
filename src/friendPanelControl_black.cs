using LitJson;
using UnityEngine;

/// <summary>
/// One row of the friend request list; a click selects it in the screen that made it.
/// </summary>
public class friendPanelControl_black : MonoBehaviour
{
    public UILabel m_labelName;
    public UISprite m_sprBackground;

    private string m_strUid;
    private GameObject m_objInterface;

    public GameObject Init_(int index, JsonData data, string interfaceName, GameObject objInterface)
    {
        gameObject.name = index.ToString("000");
        m_strUid = data["Uid"].ToString();
        m_labelName.text = data["NickName"].ToString();
        m_objInterface = objInterface;
        PrimaryColor();
        return gameObject;
    }

    public void PrimaryColor()
    {
        m_sprBackground.spriteName = "black";
    }

    void OnClick()
    {
        m_sprBackground.spriteName = "blue";
        m_objInterface.GetComponent<FriendApplyInterface>().SetSelectFriend(m_strUid, gameObject);
    }
}
