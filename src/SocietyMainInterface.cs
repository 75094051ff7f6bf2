/*
 * Social hub screen: reports its load as complete on start, opens the friend list or legion tab
 * layer, or goes back.
 */
using UnityEngine;

public class SocietyMainInterface : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void OnClickFriendButton()
    {
        UISystem.Instance.CreateLayer("Society/friend/FriendListInterface");
    }

    void OnClickLegionButton()
    {
        UISystem.Instance.CreateLayer("Society/legion/LegionTab");
    }

    void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
