/*
 * Lets a tester fire each IfreeSDK wrapper call from its own handler. Every handler that takes a
 * callback passes the delegate made by Show, so the Result label first shows the call as pending
 * and later shows the code the SDK hands back. The share, browser and web-view calls are static on
 * IfreeSDK and the rest go through its singleton; both browser calls open GameClient's redirect
 * URL.
 */
using UnityEngine;

/// <summary>
/// Example: the passport/payment SDK wrapper's public calls, one button each, with the code each
/// calls back shown in the Result label. Open it in the host with "open Example/Sdk" after a login.
/// </summary>
public class SdkExample : MonoBehaviour
{
    public UILabel m_labelResult;

    /// <summary>
    /// Sets the pending text at once and returns a callback bound to the same call name, so
    /// whichever answer arrives last decides the label. For example, Show("pay") shows "pay: ..."
    /// and, once code 0 comes back, "pay: 0".
    /// </summary>
    private CallbackInt Show(string call)
    {
        m_labelResult.text = call + ": ...";
        return (code) => m_labelResult.text = call + ": " + code;
    }

    void OnClickChannels() { Singleton<IfreeSDK>.Instance.GetIfreePayChannel(Show("channels")); }
    void OnClickProducts() { Singleton<IfreeSDK>.Instance.GetIfreePayChannelProduct("card", Show("products")); }
    void OnClickPay() { Singleton<IfreeSDK>.Instance.webPay("card", "card_6", Show("pay")); }
    void OnClickXsolla() { Singleton<IfreeSDK>.Instance.XsollaPay(Show("xsolla")); }
    void OnClickShareWeibo() { IfreeSDK.ShareWeiBo("Playing the arcade", Show("weibo")); }
    void OnClickShareFacebook() { IfreeSDK.ShareFaceBook("Playing the arcade", Show("facebook share")); }
    void OnClickShareVK() { IfreeSDK.ShareVK("Playing the arcade", Show("vk share")); }
    void OnClickBindFacebook() { Singleton<IfreeSDK>.Instance.BandFacebook("password", Show("facebook bind")); }
    void OnClickUnbindFacebook() { Singleton<IfreeSDK>.Instance.UnBandFacebook("password", Show("facebook unbind")); }
    void OnClickBindVK() { Singleton<IfreeSDK>.Instance.BandVK("password", Show("vk bind")); }
    void OnClickUnbindVK() { Singleton<IfreeSDK>.Instance.UnBandVK("password", Show("vk unbind")); }
    void OnClickBrowser() { IfreeSDK.OpenWebBrowser(GameClient.Instance.m_strRedirectUrl); }
    void OnClickWebView() { IfreeSDK.OpenWebView(GameClient.Instance.m_strRedirectUrl); }
    void OnClickClearCookie() { Singleton<IfreeSDK>.Instance.ClearCookie(); }
    void OnClickCleanFacebookToken() { Singleton<IfreeSDK>.Instance.CleanFacebookToken(); }

    void OnClickUserInfo()
    {
        Ifree.Model.UserInfo info = Singleton<IfreeSDK>.Instance.IfreeSDKUserInfo;
        // A null user info shows "user: none" instead of throwing.
        m_labelResult.text = "user: " + (info == null ? "none" : info.username);
    }
}
