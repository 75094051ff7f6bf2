/*
 * Exercises the IfreeSDK wrapper's payment, sharing, account binding, OAuth and web view calls.
 * Codes records every code a call hands its callback during the next 0.2 simulated seconds, so an
 * empty list means the callback never fired, and two entries would show a double call. Box returns
 * the message box text, or null when no box is open. The language set on Client decides which
 * social plugins exist, so the Facebook and VK tests set it first.
 */
using System.Collections.Generic;
using Ifree.Plugin;
using Ifree.Service;
using UnityEngine;
using Xunit;

public class SdkTests : GameTest
{
    static IfreeSDK Sdk { get { return Singleton<IfreeSDK>.Instance; } }

    /// <summary>The codes a call hands its callback, over the frames that follow.</summary>
    static List<int> Codes(System.Action<CallbackInt> call)
    {
        List<int> codes = new List<int>();
        // The method group codes.Add becomes the callback, so the codes are kept in the order they
        // arrive.
        call(codes.Add);
        // Only callbacks that arrive within 0.2 seconds are counted; a later one would leave the
        // list empty.
        Player.Run(0.2f);
        return codes;
    }

    static string Box { get { GameObject box = Find("Alpha_MsgBox"); return box == null ? null : Text("Alpha_MsgBox/Text"); } }

    [Fact]
    public void ChannelsAndProductsComeBackAndPurchasesAnswerUnpaid()
    {
        SignIn();
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.GetIfreePayChannel(cb)));
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.GetIfreePayChannelProduct("card", cb)));
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.GetIfreePayChannelProduct("card", cb)));

        // Without TestPays a purchase answers Unpaid and the box shows the passport_ text for that
        // code, while XsollaPay answers -1.
        Assert.Equal(new[] { PaymentService.Unpaid }, Codes(cb => Sdk.webPay("card", "card_6", cb)));
        Assert.Equal(LanguageSystem.Instance.IDTable.GetUIString("passport_" + PaymentService.Unpaid), Box);
        Assert.Equal(new[] { PaymentService.Unpaid }, Codes(cb => Sdk.webPay(Sdk.m_IfreePaymentService.PayChanelInfos[0].PayChannelProductInfo[1], cb)));
        Assert.Equal(new[] { -1 }, Codes(cb => Sdk.XsollaPay(cb)));

        // The flag is static, so finally resets it even when an assert fails, and no later test
        // sees paid purchases.
        PaymentService.TestPays = true;
        try
        {
            Assert.Equal(new[] { 0 }, Codes(cb => Sdk.webPay("card", "card_30", cb)));
            Assert.Equal(new[] { 0 }, Codes(cb => Sdk.XsollaPay(cb)));
        }
        finally
        {
            PaymentService.TestPays = false;
        }

        // An unknown channel or product never calls back.
        Assert.Empty(Codes(cb => Sdk.GetIfreePayChannelProduct("nowhere", cb)));
        Assert.Empty(Codes(cb => Sdk.webPay("card", "card_1000", cb)));
    }

    [Fact]
    public void SharesCallBackAndWeiboKeepsItsToken()
    {
        Assert.Equal(new[] { 0 }, Codes(cb => IfreeSDK.ShareWeiBo("hello", cb)));
        // A Weibo share keeps a token starting with "weibo-", and an empty text answers 10001.
        Assert.StartsWith("weibo-", UserSettings.SNSToken);
        Assert.Equal(new[] { 10001 }, Codes(cb => IfreeSDK.ShareWeiBo(string.Empty, cb)));

        Client.m_strLanguage = "en";
        // Clears any stored Facebook token before the Facebook calls.
        Sdk.CleanFacebookToken();
        Assert.Equal(new[] { 0 }, Codes(cb => IfreeSDK.ShareFaceBook("hello", cb)));
        Client.m_strLanguage = "ru";
        Assert.Equal(new[] { 0 }, Codes(cb => IfreeSDK.ShareVK("hello", cb)));
    }

    [Fact]
    public void BindingFetchesTheIdFirstAndSendsBindOrUnbind()
    {
        SignIn();
        UserService users = PPServiceManager.GetInstance().GetUserService();
        Client.m_strLanguage = "en";
        Sdk.CleanFacebookToken();
        // The id is fetched by OAuth before binding; the bind stores the plugin's user_id under
        // "facebook", and the unbind removes the key.
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.GetOAuth_Facebook(cb)));
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.BandFacebook("secret", cb)));
        Assert.Equal(IfreeSDK.FacebookPlugin.user_id, users.Bindings["facebook"]);
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.UnBandFacebook("secret", cb)));
        Assert.False(users.Bindings.ContainsKey("facebook"));

        Client.m_strLanguage = "ru";
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.BandVK("secret", cb)));
        Assert.Equal(IfreeSDK.VKPlugin.user_id, users.Bindings["vk"]);
        Assert.Equal(new[] { 0 }, Codes(cb => Sdk.UnBandVK("secret", cb)));
        Assert.False(users.Bindings.ContainsKey("vk"));
    }

    [Fact]
    public void InAnotherLanguageThePluginsAreAbsent()
    {
        SignIn();
        // With neither "en" nor "ru" set there is no Facebook plugin: binds and the VK share never
        // call back, and the logins and OAuth answer -1.
        Assert.Null(IfreeSDK.FacebookPlugin);
        Assert.Empty(Codes(cb => Sdk.BandFacebook("secret", cb)));
        Assert.Empty(Codes(cb => Sdk.BandVK("secret", cb)));
        Assert.Empty(Codes(cb => IfreeSDK.ShareVK("hello", cb)));
        Assert.Equal(new[] { -1 }, Codes(cb => Sdk.LoginGameByFacebook(cb)));
        Assert.Equal(new[] { -1 }, Codes(cb => Sdk.GetOAuth_Facebook(cb)));
        Assert.Equal(new[] { -1 }, Codes(cb => Sdk.LoginGameByVK(cb)));
    }

    [Fact]
    public void WebViewsOpenTheirUrlAndTheCookieAndTokenAreCleared()
    {
        IfreeSDK.OpenWebBrowser("http://127.0.0.1/help");
        // [^1] is the last URL opened.
        Assert.Equal("http://127.0.0.1/help", WebViewPlugin.getInstance().Opened[^1]);
        IfreeSDK.OpenWebView("http://127.0.0.1/news");
        Assert.Equal("http://127.0.0.1/news", WebViewPlugin.getInstance().Opened[^1]);

        Client.m_strLanguage = "en";
        Codes(cb => Sdk.GetOAuth_Facebook(cb));
        Codes(cb => Sdk.LoginGameByFacebook(cb));
        // A Facebook login leaves cookies and a FacebookToken preference; ClearCookie and
        // CleanFacebookToken each remove only their own.
        Assert.NotEmpty(WebViewPlugin.getInstance().Cookies);
        Assert.True(PlayerPrefs.HasKey("FacebookToken"));
        Sdk.ClearCookie();
        Assert.Empty(WebViewPlugin.getInstance().Cookies);
        Sdk.CleanFacebookToken();
        Assert.False(PlayerPrefs.HasKey("FacebookToken"));
    }
}
