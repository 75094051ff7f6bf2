/*
 * Sets up a passport service layer once and routes login, account binding, sharing and payment
 * requests through it and through Facebook and VK plugins. Each asynchronous result arrives in a
 * lambda and is handed back through GameClient.Instance.NextTick or Loom.QueueOnMainThread as an
 * int code, where 0 means success; on a non-zero service code most calls also show a localized
 * "passport_<code>" message box. Facebook and VK ids and tokens live in static fields shared
 * across the class and are persisted in PlayerPrefs as "id_token". The plugin properties read
 * those stored pairs back on their first access. A separate MonoBehaviour binds the native mobile
 * app tracker functions, starts tracking in Awake and reports actions by event id.
 */
using UnityEngine;
using Ifree;
using Ifree.Enum;
using Ifree.Service;
using Ifree.Plugin;
using System.Runtime.InteropServices;
using LitJson;
using System;
using Ifree.Model;


/// <summary>
/// Singleton&lt;IfreeSDK&gt; supplies the shared instance, and the constructor runs InitIfreeSDK.
/// GameClient.Instance and its passport URLs must therefore be set before Instance is first read.
/// </summary>
public class IfreeSDK : Singleton<IfreeSDK>
{
    /// <summary>
    /// Endpoint names that InitIfreeSDK appends to GameClient's passport base URLs. They are joined
    /// with no separator, so each base URL has to end with its own slash.
    /// </summary>
    public const string sm_pp_server = "httpService.do";
    public const string sm_pp_paymentWeb = "v2Pay.do";
    public const string sm_pp_loginWeb = "start.do";
    public const string sm_pp_payment = "pay.do";
   
    /// <summary>
    /// PlayerPrefs key for the Facebook id and token, stored as "id_token". FacebookPlugin reads it
    /// on first creation and CleanFacebookToken deletes it.
    /// </summary>
    private const string m_strFacebookTokenKey = "FacebookToken";
    private const string m_strAppID = "YOUR_FACEBOOK_APP_ID";
    private const string m_strFaceBookURL = "https://www.facebook.com/connect/login_success.html";
    private const string m_strvkAppID = "YOUR_VK_APP_ID";
    private const string m_strvkAppKey = "YOUR_VK_APP_KEY";
    private const string m_strvkURL = "https://oauth.vk.com/blank.html";

    /// <summary>
    /// PlayerPrefs key for the VK id and token, in the same "id_token" form. The VKPlugin property
    /// reads it on first creation.
    /// </summary>
    private const string m_strVKTokenKey = "VKToken";


    private UserService m_IfreeUserService;
    private GSService m_IfreeGSService;
    /// <summary>
    /// Public so that webPay can reach it through Singleton&lt;IfreeSDK&gt;.Instance. It stays null
    /// until InitIfreeSDK has fetched it from the manager.
    /// </summary>
    public PaymentService m_IfreePaymentService;

    /// <summary>
    /// Makes InitIfreeSDK run once even if it is called again after the constructor.
    /// </summary>
    private bool m_bInit = false;
    /// <summary>
    /// Static, so every caller shares one Facebook id and token. GetOAuth_Facebook fills the token,
    /// and the login and bind methods persist it together with the id.
    /// </summary>
    static private string m_strFacebookToken = null;
    static private string m_strFacebookID;
    static private FaceBookPlugin m_fbPlugin = null;

    static private VKPlugin m_vkPlugin = null;
    static private string m_strVKToken;
    static private string m_strVKID;
    public UserInfo IfreeSDKUserInfo
    {
        get
        {
            // Null until InitIfreeSDK has fetched the user service.
            if (m_IfreeUserService == null)
            {
                return null;
            }

            return m_IfreeUserService.UserInfo;
        }

            
    }
    public static FaceBookPlugin FacebookPlugin
    {
        get {
            // Facebook is offered only when the current language is "en". In any other language
            // every Facebook method below sees null, and then either does nothing or reports -1.
            if (Singleton<LanguageSystem>.Instance.CurrentLanguage != "en")
                return null;
            // Created and initialized once; later reads return the same plugin without reloading
            // PlayerPrefs.
            if (m_fbPlugin == null)
            {
                m_fbPlugin = new FaceBookPlugin();

                m_fbPlugin.init(m_strAppID, null, m_strFaceBookURL);

                if(PlayerPrefs.HasKey(m_strFacebookTokenKey))
                {
                    string strs = PlayerPrefs.GetString(m_strFacebookTokenKey);
                    // The pair is accepted only when splitting yields exactly two parts. "123_abc"
                    // gives id "123" and token "abc", but an id or token containing '_' gives
                    // three or more parts, and the static fields keep their previous values.
                    string[] ss = strs.Split('_');
                    if (ss.Length == 2)
                    {
                        m_strFacebookID = ss[0];
                        m_strFacebookToken = ss[1];
                    }                    
                }
            }

            return m_fbPlugin;
        }
    }

    public static VKPlugin VKPlugin
    {
        get
        {
            // VK is offered only when the current language is "ru"; otherwise every VK method sees
            // null.
            if (Singleton<LanguageSystem>.Instance.CurrentLanguage != "ru")
                return null;
            if (m_vkPlugin == null)
            {
                // Takes the plugin's shared instance rather than constructing one, and initializes
                // it once here.
                m_vkPlugin = VKPlugin.GetInstance();

                m_vkPlugin.init(m_strvkAppID, m_strvkAppKey, m_strvkURL, null);

                if (PlayerPrefs.HasKey(m_strVKTokenKey))
                {
                    string strs = PlayerPrefs.GetString(m_strVKTokenKey);
                    // Same two-part rule as the Facebook pair: anything other than exactly one '_'
                    // leaves m_strVKID and m_strVKToken unchanged.
                    string[] ss = strs.Split('_');
                    if (ss.Length == 2)
                    {
                        m_strVKID = ss[0];
                        m_strVKToken = ss[1];
                    }
                }
            }

            return m_vkPlugin;
        }
    }

    public IfreeSDK()
    {
        InitIfreeSDK();
    }
    public void InitIfreeSDK()
    {
        if (m_bInit == true)
        {
            return;
        }
        m_bInit = true;

        // These URLs are static on PPConfigs and are assigned before pConfigs.init and mgr.Init
        // read the configuration.
        PPConfigs.PP_SERVER_URL = GameClient.Instance.m_strPassPortLoginURL + sm_pp_server;
        PPConfigs.PP_PaymentWebUrl = GameClient.Instance.m_strPassPortPayURL + sm_pp_paymentWeb;
        PPConfigs.PP_LoginWebUrl = GameClient.Instance.m_strPassPortLoginURL + sm_pp_loginWeb;
        PPConfigs.PP_PaymentUrl = GameClient.Instance.m_strPassPortLoginURL + sm_pp_payment;

        PPConfigs pConfigs = new PPConfigs();
        // Any game language other than "en" or "ru" falls back to LANGUAGE_TCH. This reads
        // GameClient.m_strLanguage, while the plugin properties check
        // LanguageSystem.CurrentLanguage.
        Language lss = Language.LANGUAGE_TCH;
        switch (GameClient.Instance.m_strLanguage)
        {
            case "en":
                lss = Language.LANGUAGE_EN;
                break;
            case "ru":
                lss = Language.LANGUAGE_RU;
                break;
        }

        pConfigs.init(GameClient.Instance.m_strGameName, ClientType.CLIENT_TYPE_UNITY3D, ReleaseChannel.CHANNEL_DISTRIBUTION, lss);
       
        // The manager is initialized with the configs before the three services are created. The
        // getters that follow only return services once the Init calls have run.
        PPServiceManager mgr = PPServiceManager.GetInstance();
        mgr.Init(pConfigs);
        mgr.InitUserService(null);
        mgr.InitPaymentService(null);
        mgr.InitGSService(null);

        m_IfreeUserService = mgr.GetUserService();
        m_IfreeGSService = mgr.GetGSService();
        m_IfreePaymentService = mgr.GetPaymentService();


    }

    public static void ShareData()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }
 
    }


    /// <summary>
    /// Returns false synchronously when there is no payment service. Otherwise it returns true at
    /// once, and the server's returnCode is passed to the callback later on the main thread.
    /// </summary>
    public bool GetIfreePayChannel(CallbackInt callback)
    {
        if (m_IfreePaymentService == null)
        {
            return false;
        }
        m_IfreePaymentService.GetPayChannels(null, (serverRenturnResult) =>
        {
            Loom.QueueOnMainThread(() =>
            {
                callback(serverRenturnResult.returnCode);
            });
        });
        return true;
    }

    /// <summary>
    /// Finds the channel whose pcId matches. Its product list is requested from the server only
    /// when it has not been loaded yet; a cached list reports 0 on the next tick. If no channel
    /// matches, the loop ends without scheduling the callback, yet true is still returned.
    /// </summary>
    public bool GetIfreePayChannelProduct(string channelID, CallbackInt callback)
    {
        if (m_IfreePaymentService == null)
            return false;

        foreach (PayChanelInfo pay in m_IfreePaymentService.PayChanelInfos)
        {
            if (pay.pcId == channelID)
            {
                if (pay.PayChannelProductInfo == null)
                {
                    m_IfreePaymentService.GetPayChannelProducts(pay.pcId, null, (serverRenturnResult) =>
                    {
                        Loom.QueueOnMainThread(() =>
                        {
                            callback(serverRenturnResult.returnCode);
                        });
                    });
                }
                else
                {
                    GameClient.Instance.NextTick(callback, 0, 0f);
                }
                break;
            }
        }

        return true;
    }

    /// <summary>
    /// Expects the channel's product list to be loaded already, for example by
    /// GetIfreePayChannelProduct. The first channel matching pcId with products ends the outer
    /// loop, whether or not productID is found in it; if it is not found, no payment starts and the
    /// callback is not called.
    /// </summary>
    public void webPay(string pcId, string productID, CallbackInt callback)
    {
        foreach (PayChanelInfo pay in Singleton<IfreeSDK>.Instance.m_IfreePaymentService.PayChanelInfos)
        {
            if (pay.pcId == pcId && pay.PayChannelProductInfo.Count > 0)
            {
                foreach (PayChannelProductInfo product in pay.PayChannelProductInfo)
                {
                    if (product.productId == productID)
                    {
                        DebugLog.Log("m_IfreePaymentService.Pay: " + product.productName + "   "+product.productId +"  "+ UserData.Instance.Info.UserName + "   " + UserData.Instance.Info.UID);
                        // Sends the device UDID and the logged-in user's name and UID from
                        // UserData, so UserData.Instance.Info must be set. A non-zero returnCode
                        // shows its message box before the code is passed on.
                        m_IfreePaymentService.Pay(product, GameClient.Instance.UDID, UserData.Instance.Info.UserName, UserData.Instance.Info.UID, null, (result) =>
                        {
                            DebugLog.Log(" m_IfreePaymentService.Pay return ..");
                            if (result.returnCode != 0)
                            {
                                ShowAlphaMsgBox("passport_" + result.returnCode.ToString());
                            }
                            GameClient.Instance.NextTick(callback, result.returnCode, 0f);
                        });
                        break;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// With a null proinfo nothing is sent and the callback is never invoked.
    /// </summary>
    public void webPay(PayChannelProductInfo proinfo, CallbackInt callback)
    {
        if (proinfo != null)
        {
            DebugLog.Log("m_IfreePaymentService.Pay: " + proinfo.productName + "   " + proinfo.productId + "  " + UserData.Instance.Info.UserName + "   " + UserData.Instance.Info.UID);
            m_IfreePaymentService.Pay(proinfo, GameClient.Instance.UDID, UserData.Instance.Info.UserName, UserData.Instance.Info.UID, null, (result) =>
            {
                if (result.returnCode != 0)
                {
                    ShowAlphaMsgBox("passport_" + result.returnCode.ToString());
                }
                GameClient.Instance.NextTick(callback, result.returnCode, 0f);
            });
        }
    }

    /// <summary>
    /// Looks up the text id in the UI string table. Code 1003, for example, becomes
    /// "passport_1003"; if the table has no such entry, the generic "passport_svrerror" id is shown
    /// instead. The box itself is created on the next tick.
    /// </summary>
    public static void ShowAlphaMsgBox(string strID)
    {
        string strid = strID;
        string ss = LanguageSystem.Instance.IDTable.GetUIString(strid);
        if (ss == null)
        {
            DebugLog.LogWarning("passport_svrerror id:" + strID);
            strid = "passport_svrerror";
        }
        GameClient.Instance.NextTick(() =>
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init(strid, "dialog_sclose");
            });
        });
    }

    public static void OpenWebBrowser(string url)
    {
        WebViewPlugin.getInstance().OpenWebBrowser(url);
    }

    public static void OpenWebView(string url)
    {
        Ifree.Plugin.Factory.WebViewPluginFactory.GetInstance().OpenWebView(url);
    }
    public static void ShareWeiBo(string txt, CallbackInt cb)
    {
        // A new Weibo plugin is created on each call and initialized with the token saved in
        // UserSettings. After the share, the plugin's token is written back on the main thread so
        // the next call can reuse it.
        Ifree.Plugin.InterFace.ISNSPlugin sinaPlugin = Ifree.Plugin.Factory.SNSPluginFactory.CreateInstance(Ifree.Enum.SNSTYPE.SNSTYPE_SINAWEIBO);
        sinaPlugin.init(GameClient.Instance.m_strAppKey, GameClient.Instance.m_strAppSectret, GameClient.Instance.m_strRedirectUrl, UserSettings.SNSToken);
        sinaPlugin.Share(txt, (ret) =>
        {
            Loom.QueueOnMainThread(() =>
            {
                UserSettings.SNSToken = sinaPlugin.token;
            });
            DebugLog.Log(ret);
            // A response that is not JSON reports -1. A non-integer "error_code" would throw from
            // int.Parse, which this catch does not cover.
            try
            {
                // The callback receives the reply's "error_code" when it has one, and 0 when it
                // does not.
                JsonData jd = JsonMapper.ToObject(ret);
                if (jd.Contains("error_code"))
                {
                    GameClient.Instance.NextTick(cb, int.Parse(jd["error_code"].ToString()), 0f);
                }
                else
                {
                    GameClient.Instance.NextTick(cb, 0, 0f);
                }
            }
            catch (JsonException)
            {
                GameClient.Instance.NextTick(cb, -1, 0f);
            }
        });
    }

    /// <summary>
    /// Without a cached token, OAuth runs first and the share is made in its completion; the token
    /// it returns is not stored in m_strFacebookToken here. In both branches the callback fires
    /// only when the reply parses to JSON containing "id"; any other reply leaves it uncalled.
    /// </summary>
    public static void ShareFaceBook(string txt, CallbackInt callback)
    {
        if (FacebookPlugin != null)
        {
            if (string.IsNullOrEmpty(m_strFacebookToken))
            {
                m_fbPlugin.GetGetOAuth((token) =>
                {

                    FacebookPlugin.Share(txt, (rtnMsg) =>
                    {
                        if (!string.IsNullOrEmpty(rtnMsg))
                        {
                            JsonData jd = JsonMapper.ToObject(rtnMsg);
                            if (jd.Contains("id"))
                            {
                                GameClient.Instance.NextTick(callback, 0, 0f);
                            }
                        }
                    });

                });
            }
            else
            {
                // Hands the cached token to the plugin so the share can skip OAuth.
                m_fbPlugin.token = m_strFacebookToken;
                FacebookPlugin.Share(txt, (rtnMsg) =>
                {
                    DebugLog.Log("FacebookPlugin.Share:" + rtnMsg.ToString());
                    if (!string.IsNullOrEmpty(rtnMsg))
                    {
                        JsonData jd = JsonMapper.ToObject(rtnMsg);
                        
                        if (jd.Contains("id"))
                        {
                            GameClient.Instance.NextTick(callback, 0, 0f);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Relies on a token already obtained through GetOAuth_Facebook or loaded from PlayerPrefs. It
    /// fetches the user's Facebook id, saves the id and token pair, and logs in as "facebook". On
    /// success, any returned passport data is written; the callback gets the service code, -2 when
    /// the user info has no "id", and -1 when Facebook is unavailable.
    /// </summary>
    public void LoginGameByFacebook(CallbackInt callback)
    {
        if (FacebookPlugin != null)
        {

            FacebookPlugin.GetUserInfo((fbinfo) =>
            {
                JsonData jd = JsonMapper.ToObject(fbinfo);
                if (jd.Contains("id"))
                {
                    m_strFacebookID = jd["id"].ToString();

                    PlayerPrefs.SetString(m_strFacebookTokenKey, m_strFacebookID + "_" + m_strFacebookToken);
                    PlayerPrefs.Save();

                    m_IfreeUserService.LoginGame(jd["id"].ToString(), "facebook", m_strFacebookToken, null, (result) =>
                    {
                        if (result.returnCode == 0)
                        {
                            if (!string.IsNullOrEmpty(result.returnObjs))
                            {
                                UserPassportData.writePassPort(result.returnObjs);
                            }
                        }
                        else
                        {
                            ShowAlphaMsgBox("passport_" + result.returnCode.ToString());
                        }
                        GameClient.Instance.NextTick(callback, result.returnCode, 0f);
                    });

                }
                else
                {
                    GameClient.Instance.NextTick(callback, -2, 0f);
                }
            });
        }
        else
        {
            // Called directly, unlike the other results, which all go through NextTick.
            callback(-1);
        }
    }

    /// <summary>
    /// Fetches and saves the Facebook id only when none is known, then binds. With no plugin, the
    /// callback is never called.
    /// </summary>
    public void BandFacebook(string password,  CallbackInt callback)
    {
        if (FacebookPlugin != null)
        {
            if (string.IsNullOrEmpty(m_strFacebookID))
            {
                FacebookPlugin.GetUserInfo((fbinfo) =>
                {
                    JsonData jd = JsonMapper.ToObject(fbinfo);
                    if (jd.Contains("id"))
                    {
                        m_strFacebookID = jd["id"].ToString();

                        PlayerPrefs.SetString(m_strFacebookTokenKey, m_strFacebookID + "_" + m_strFacebookToken);
                        PlayerPrefs.Save();

                        _BandFacebook(password, true, callback);
                    }
                    else
                    {
                        GameClient.Instance.NextTick(callback, -2, 0f);
                    }
                });
            }
            else
            {
                _BandFacebook(password, true, callback);
            }
        }

    }

    /// <summary>
    /// Same id lookup as BandFacebook, but it ends in an unbind request.
    /// </summary>
    public void UnBandFacebook(string password,CallbackInt callback)
    {
        if (FacebookPlugin != null)
        {
            if (string.IsNullOrEmpty(m_strFacebookID))
            {
                FacebookPlugin.GetUserInfo((fbinfo) =>
                {
                    JsonData jd = JsonMapper.ToObject(fbinfo);
                    if (jd.Contains("id"))
                    {
                        m_strFacebookID = jd["id"].ToString();

                        PlayerPrefs.SetString(m_strFacebookTokenKey, m_strFacebookID + "_" + m_strFacebookToken);
                        PlayerPrefs.Save();

                        _BandFacebook(password, false, callback);
                    }
                    else
                    {
                        GameClient.Instance.NextTick(callback, -2, 0f);
                    }
                });
            }
            else
            {
                _BandFacebook(password, false, callback);
            }
        }
    }

    /// <summary>
    /// Maps isBind to the "bind" or "unBind" action string that ThirdPartyBind expects. It sends
    /// the game name, device UDID, user name, password, provider "facebook" and the current
    /// Facebook id and token.
    /// </summary>
    private void _BandFacebook(string password, bool isBind, CallbackInt callback)
    {
        string strBind = "bind";
        if (isBind == true)
        {
            strBind = "bind";
        }
        else
        {
            strBind = "unBind";
        }

        DebugLog.Log("ThirdPartyBind: " + GameClient.Instance.m_strGameName + "  " + GameClient.Instance.UDID + "  " + UserData.Instance.Info.UserName + "  facebook  " + UserData.Instance.Info.UID + "  " + strBind);

        m_IfreeUserService.ThirdPartyBind(GameClient.Instance.m_strGameName, GameClient.Instance.UDID, UserData.Instance.Info.UserName, password,
                                       "facebook", m_strFacebookID, m_strFacebookToken, strBind, null, (result) =>
                                       {
                                           if (result.returnCode != 0)
                                           {
                                               ShowAlphaMsgBox("passport_" + result.returnCode.ToString());
                                           }
                                           GameClient.Instance.NextTick(callback, result.returnCode, 0f);
                                       });
    }

    public void GetOAuth_Facebook(CallbackInt callback)
    {
        if (FacebookPlugin != null)
        {
            // The token is cleared first, so a failed or cancelled OAuth leaves no stale token
            // behind. An empty token reports -3; otherwise the callback is scheduled with 0 and
            // then the token is stored.
            m_strFacebookToken = null;
            m_fbPlugin.GetGetOAuth((token) =>
            {
                if (string.IsNullOrEmpty(token))
                {
                    GameClient.Instance.NextTick(callback, -3, 0f);
                }
                else
                {
                    GameClient.Instance.NextTick(callback, 0, 0f);
                    m_strFacebookToken = token;
                }
            });
        }
        else
            callback(-1);
    }

    public void ClearCookie()
    {
        if (FacebookPlugin != null)
        {
            // Clears the plugin's web view cookies, so the next OAuth starts without the previous
            // Facebook session.
            m_fbPlugin.wv.ClearCookiesAsync();
        }
    }

    /// <summary>
    /// Clears the in-memory pair and the stored key. Shares and logins then find no token until
    /// OAuth runs again.
    /// </summary>
    public void CleanFacebookToken()
    {
        m_strFacebookID = null;
        m_strFacebookToken = null;
        PlayerPrefs.DeleteKey(m_strFacebookTokenKey);
        PlayerPrefs.Save();
    }

    //-------------------VK------------------------
    public void LoginGameByVK( CallbackInt callback)
    {      
        if (VKPlugin != null)
        {
            DebugLog.Log("VKPlugin.GetGetOAuth");
            VKPlugin.GetGetOAuth((s) =>
            {
                if (!string.IsNullOrEmpty(s))
                {
                    DebugLog.Log("VKPlugin.user_id:" + VKPlugin.user_id);

                    m_strVKID = VKPlugin.user_id;
                    m_strVKToken = VKPlugin.token;

                    PlayerPrefs.SetString(m_strVKTokenKey, m_strVKID + "_" + m_strVKToken);
                    PlayerPrefs.Save();

                    m_IfreeUserService.LoginGame(VKPlugin.user_id, "vk", VKPlugin.token, null, (result) =>
                    {
                        DebugLog.Log("returnCode: " + result.returnCode);
                        DebugLog.Log("returnObjs: " + result.returnObjs);
                        if (result.returnCode == 0)
                        {
                            if (!string.IsNullOrEmpty(result.returnObjs))
                            {
                                UserPassportData.writePassPort(result.returnObjs);
                            }
                        }
                        else
                        {
                            ShowAlphaMsgBox("passport_" + result.returnCode.ToString());
                        }
                        GameClient.Instance.NextTick(callback, result.returnCode, 0f);
                    });
                }
                else
                {
                    GameClient.Instance.NextTick(callback, -2, 0f);
                }
            });
        }
        else
        {
            callback(-1);
        }
    }

    /// <summary>
    /// Runs OAuth first when no VK token is cached, and in that path it stores the new id and
    /// token. A failed OAuth reports -1. As with Facebook, the share callback fires only when the
    /// reply JSON contains "id".
    /// </summary>
    public static void ShareVK(string txt, CallbackInt callback)
    {
        if (VKPlugin != null)
        {
            DebugLog.Log("VKPlugin.ShareVK");
            if (string.IsNullOrEmpty(m_strVKToken))
            {
                m_vkPlugin.GetGetOAuth((token) =>
                {
                    if (!string.IsNullOrEmpty(token))
                    {
                        DebugLog.Log("VKPlugin.user_id:" + VKPlugin.user_id);

                        m_strVKID = VKPlugin.user_id;
                        m_strVKToken = VKPlugin.token;

                        PlayerPrefs.SetString(m_strVKTokenKey, m_strVKID + "_" + m_strVKToken);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        GameClient.Instance.NextTick(callback, -1, 0f);
                        return;
                    }
                    VKPlugin.Share(txt, (rtnMsg) =>
                    {
                        if (!string.IsNullOrEmpty(rtnMsg))
                        {
                            JsonData jd = JsonMapper.ToObject(rtnMsg);
                            DebugLog.Log("vkShare: " + jd.ToJson());
                            if (jd.Contains("id"))
                            {
                                GameClient.Instance.NextTick(callback, 0, 0f);
                            }
                        }
                    });

                });
            }
            else
            {
                // Hands the cached token to the shared plugin before sharing.
                m_vkPlugin.token = m_strVKToken;
                VKPlugin.Share(txt, (rtnMsg) =>
                {
                    DebugLog.Log("VKPlugin.Share:" + rtnMsg.ToString());
                    if (!string.IsNullOrEmpty(rtnMsg))
                    {
                        JsonData jd = JsonMapper.ToObject(rtnMsg);
                        DebugLog.Log("vkShare: " + jd.ToJson());
                        if (jd.Contains("id"))
                        {
                            GameClient.Instance.NextTick(callback, 0, 0f);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Runs OAuth only when no VK id is known, saving the id and token it returns, then binds. A
    /// failed OAuth reports -2.
    /// </summary>
    public void BandVK(string password, CallbackInt callback)
    {
        if (VKPlugin != null)
        {
            if (string.IsNullOrEmpty(m_strVKID))
            {
                VKPlugin.GetGetOAuth((token) =>
                {
                    if (!string.IsNullOrEmpty(token))
                    {
                        DebugLog.Log("VKPlugin.user_id:" + VKPlugin.user_id);

                        m_strVKID = VKPlugin.user_id;
                        m_strVKToken = VKPlugin.token;

                        PlayerPrefs.SetString(m_strVKTokenKey, m_strVKID + "_" + m_strVKToken);
                        PlayerPrefs.Save();

                        _BandVK(password, true, callback);
                    }
                    else
                    {
                        GameClient.Instance.NextTick(callback, -2, 0f);
                    }
                });
            }
            else
            {
                _BandVK(password, true, callback);
            }
        }

    }

    /// <summary>
    /// Same OAuth-when-needed step as BandVK, ending in an unbind request.
    /// </summary>
    public void UnBandVK(string password, CallbackInt callback)
    {
        if (VKPlugin != null)
        {
            if (string.IsNullOrEmpty(m_strVKID))
            {
                VKPlugin.GetGetOAuth((token) =>
                {
                    if (!string.IsNullOrEmpty(token))
                    {
                        DebugLog.Log("VKPlugin.user_id:" + VKPlugin.user_id);

                        m_strVKID = VKPlugin.user_id;
                        m_strVKToken = VKPlugin.token;

                        PlayerPrefs.SetString(m_strVKTokenKey, m_strVKID + "_" + m_strVKToken);
                        PlayerPrefs.Save();

                        _BandVK(password, false, callback);
                    }
                    else
                    {
                        GameClient.Instance.NextTick(callback, -2, 0f);
                    }
                });
            }
            else
            {
                _BandVK(password, false, callback);
            }
        }
    }

    /// <summary>
    /// Builds the same ThirdPartyBind request as _BandFacebook, with provider "vk" and the stored
    /// VK id and token.
    /// </summary>
    private void _BandVK(string password, bool isBind, CallbackInt callback)
    {
        string strBind = "bind";
        if (isBind == true)
        {
            strBind = "bind";
        }
        else
        {
            strBind = "unBind";
        }

        DebugLog.Log("ThirdPartyBind: " + GameClient.Instance.m_strGameName + "  " + GameClient.Instance.UDID + "  " + UserData.Instance.Info.UserName + "  vk  " + UserData.Instance.Info.UID + "  " + strBind);

        m_IfreeUserService.ThirdPartyBind(GameClient.Instance.m_strGameName, GameClient.Instance.UDID, UserData.Instance.Info.UserName, password,
                                       "vk", m_strVKID, m_strVKToken, strBind, null, (result) =>
                                       {
                                           if (result.returnCode != 0)
                                           {
                                               ShowAlphaMsgBox("passport_" + result.returnCode.ToString());
                                           }
                                           GameClient.Instance.NextTick(callback, result.returnCode, 0f);
                                       });
    }

    /// <summary>
    /// A new XsollaPay is created on each call. On failure the service code is used only for the
    /// message box, and the caller always receives -1.
    /// </summary>
    public void XsollaPay(CallbackInt callback)
    {
        XsollaPay xp = new XsollaPay();
        xp.pay((result)=>{
            if (result.returnCode == 0)
            {
                GameClient.Instance.NextTick(callback, 0, 0f);
            }
            else
            {
                ShowAlphaMsgBox("passport_" + result.returnCode.ToString());
                GameClient.Instance.NextTick(callback, -1, 0f);
            }
        });
    }

}





/// <summary>
/// Keeps the native app tracker alive for the whole session and exposes its action reporting
/// through a static method.
/// </summary>
public class MATPlugins : MonoBehaviour
{
    private const string m_strAppID_Android = "YOUR_MAT_APP_ID";
    private const string m_strAdvertiserKey = "YOUR_MAT_ADVERTISER_KEY";
    private const string m_strAdvertiserID = "YOUR_MAT_ADVERTISER_ID";
    private const string m_strAppID_IOS = "YOUR_MAT_APP_ID";


    /// <summary>
    /// Bindings into the native "mobileapptracker" library; this class calls only some of them.
    /// </summary>
    [DllImport ("mobileapptracker")]
    private static extern void initNativeCode(string advertiserId, string conversionKey);

    [DllImport ("mobileapptracker")]
    private static extern void setDelegate(bool enable);

    [DllImport ("mobileapptracker")]
    private static extern void setAge(int age);

    [DllImport ("mobileapptracker")]
    private static extern void setGender(int gender);

    [DllImport ("mobileapptracker")]
    private static extern void setAppAdTracking(bool enable);

    [DllImport ("mobileapptracker")]
    private static extern int trackInstall();

    [DllImport ("mobileapptracker")]
    private static extern void trackAction(string action, bool isId, double revenue, string currencyCode);

    [DllImport ("mobileapptracker")]
    private static extern void trackActionWithEventItem(string action, bool isId, MATItem[] items, int eventItemCount, string refId, double revenue, string currency, int transactionState, string receiptData, string receiptSignature);

    [DllImport ("mobileapptracker")]
    private static extern void setDebugMode(bool enable);

    [DllImport ("mobileapptracker")]
    private static extern void setAllowDuplicateRequests(bool allowDups);


    /// <summary>
    /// DontDestroyOnLoad keeps this object across scene loads, so tracking is initialized only
    /// once. initNativeCode must run before the delegate, ad tracking and install calls that depend
    /// on it.
    /// </summary>
    void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
        initNativeCode (m_strAdvertiserID, m_strAdvertiserKey);
        setDelegate (true);
        setAppAdTracking (true);
        trackInstall ();
    }
    void Start()
    {

    }

    /// <summary>
    /// Event ids to pass as eventID to MATtrackAction.
    /// </summary>
    public struct EventID
    {
        public static string Install
        {
            get
            {
                return "838622818";
            }
        }
        public static string Open
        {
            get
            {
                return "838622822";
            }
        }
        public static string Purchase
        {
            get
            {
                return "838622822";
            }
        }
        public static string Register
        {
            get
            {
                return "838622866";
            }
        }
        public static string Tutorialfinish
        {
            get
            {
                return "838869682";
            }
        }
        public static string Update
        {
            get
            {
                return "838622820";
            }
        }
    }

    /// <summary>
    /// Always passes isId as true, so eventID is sent as an event id. Any exception, such as the
    /// native library failing to load, is caught and logged, so tracking never interrupts the
    /// caller.
    /// </summary>
    public static void MATtrackAction(string eventID, double revenue, string currencyCode)
    {
        try
        {
            DebugLog.Log("trackAction : " + eventID +"  " + revenue.ToString() +"  " + currencyCode);
            trackAction(eventID, true, revenue, currencyCode);
        }
        catch
        {
            DebugLog.Log("trackAction err");
        }
    }

    /// <summary>
    /// Item record for trackActionWithEventItem. Its fields are marshalled in declaration order, so
    /// their order and types must match what the native library expects.
    /// </summary>
    public struct MATItem
    {
        public string name;
        public double unitPrice;
        public int quantity;
        public double revenue;
        public string attribute1;
        public string attribute2;
        public string attribute3;
        public string attribute4;
        public string attribute5;
    }
}
