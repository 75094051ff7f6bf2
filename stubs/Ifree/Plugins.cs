// Stand-in for the Ifree SDK's plugins: Facebook and VK sign-in and sharing, the Weibo share plugin,
// web views and Xsolla payment. The outside services cannot be had: OAuth hands out tokens and ids
// made from the app id and the device, a share answers a post id, web views record and log the
// URL they were asked to open, and Xsolla answers unpaid like the payment service.
using System;
using System.Collections.Generic;
using Ifree.Enum;
using Ifree.Model;
using Ifree.Plugin.InterFace;
using LitJson;
using UnityEngine;

namespace Ifree.Plugin.InterFace
{
    public interface ISNSPlugin
    {
        string token { get; set; }
        void init(string appKey, string appSecret, string redirectUrl, string token);
        void Share(string text, Action<string> callback);
    }
}

namespace Ifree.Plugin
{
    public class WebViewPlugin
    {
        static readonly WebViewPlugin s_instance = new WebViewPlugin();

        /// <summary>The URLs opened, in order.</summary>
        public readonly List<string> Opened = new List<string>();
        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();

        public static WebViewPlugin getInstance() { return s_instance; }

        public void OpenWebBrowser(string url) { Open("browser", url); }
        public void OpenWebView(string url) { Open("web view", url); }

        void Open(string kind, string url)
        {
            Opened.Add(url);
            Debug.Log("Opening " + kind + ": " + url);
        }

        public void ClearCookiesAsync() { Cookies.Clear(); }
    }

    /// <summary>OAuth and sharing shared by the Facebook, VK and Weibo stand-ins.</summary>
    public abstract class SNSPlugin : ISNSPlugin
    {
        int m_nPosts;
        protected string m_strAppID;

        public string token { get; set; }
        public string user_id;
        public WebViewPlugin wv = WebViewPlugin.getInstance();

        protected abstract string Kind { get; }

        public void init(string appID, string appKey, string redirectUrl, string token)
        {
            m_strAppID = appID;
            this.token = token;
        }

        /// <summary>Signs in and answers the token; the id is the device's on this app.</summary>
        public void GetGetOAuth(Action<string> callback)
        {
            user_id = PassPort.Id(Kind + ":" + m_strAppID + ":" + SystemInfo.deviceUniqueIdentifier);
            token = Kind + "-" + PassPort.Id(user_id + ":" + Time.frameCount);
            wv.Cookies[Kind] = token;
            callback(token);
        }

        public void GetUserInfo(Action<string> callback)
        {
            callback(string.IsNullOrEmpty(token) ? "{\"error\":\"no token\"}" : "{\"id\":\"" + user_id + "\"}");
        }

        public virtual void Share(string text, Action<string> callback)
        {
            callback(string.IsNullOrEmpty(token) ? "{\"error\":\"no token\"}" : "{\"id\":\"" + user_id + "_" + (++m_nPosts) + "\"}");
        }
    }

    public class FaceBookPlugin : SNSPlugin
    {
        protected override string Kind { get { return "facebook"; } }
        public void init(string appID, object state, string redirectUrl) { base.init(appID, null, redirectUrl, null); }
    }

    public class VKPlugin : SNSPlugin
    {
        static VKPlugin s_instance;
        protected override string Kind { get { return "vk"; } }
        public static VKPlugin GetInstance() { return s_instance ?? (s_instance = new VKPlugin()); }
        public void init(string appID, string appKey, string redirectUrl, object state) { base.init(appID, appKey, redirectUrl, null); }
    }

    public class WeiboPlugin : SNSPlugin
    {
        protected override string Kind { get { return "weibo"; } }

        /// <summary>Signs in first where no token is kept; empty text is refused with an error code.</summary>
        public override void Share(string text, Action<string> callback)
        {
            if (string.IsNullOrEmpty(token)) GetGetOAuth(t => { });
            if (string.IsNullOrEmpty(text)) callback("{\"error_code\":10001,\"error\":\"empty text\"}");
            else base.Share(text, callback);
        }
    }

    public class XsollaPay
    {
        public void pay(Action<ServerReturnResult> callback)
        {
            callback(new ServerReturnResult { returnCode = Service.PaymentService.TestPays ? 0 : Service.PaymentService.Unpaid });
        }
    }
}

namespace Ifree.Plugin.Factory
{
    public static class WebViewPluginFactory
    {
        public static WebViewPlugin GetInstance() { return WebViewPlugin.getInstance(); }
    }

    public static class SNSPluginFactory
    {
        public static ISNSPlugin CreateInstance(SNSTYPE type) { return new WeiboPlugin(); }
    }
}
