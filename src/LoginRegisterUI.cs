/*
 * Drives a login screen offering device-ID, account, Facebook and VK sign-in. The device-ID,
 * Facebook and VK routes end in GameServerLogin.Login with OnLogin. OnLogin sends the player
 * either through user info to the update scene or to the nickname layer. These three routes retry
 * every 3 seconds through Invoke while the server has not yet returned an account or login key. A
 * stored login key at load skips the buttons entirely, and the account route opens its own layer.
 */
using System;
using Ifree;
using LitJson;
using UnityEngine;

public class LoginRegisterUI : MonoBehaviour
{
    public GameObject m_objFacebook;
    public GameObject m_objVK;

    void Start()
    {
        // Facebook login stays visible only for en and VK login only for ru; every other language
        // hides both buttons.
        if (GameClient.Instance.m_strLanguage != "en")
        {
            m_objFacebook.SetActive(false);
        }

        if (GameClient.Instance.m_strLanguage != "ru")
        {
            m_objVK.SetActive(false);
        }

        // 为所有的子节点的MakePixel
        UISprite[] objSprites = transform.gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite spr in objSprites)
        {
            if (spr.atlas.name != "ui_text") continue;
            spr.MakePixelPerfect();
        }
    }

    // 加载
    private void OnLoad(UISystem.LoadOperation op)
    {
        if (ShowPrivacy()) return;

        //检测本地是否有登录记录,有的话直接进入服务器
        if (UserPassportData.hasLoginGameKey())
        {
            // With a stored login key the game server login runs at once, and bInLoading holds the
            // layer in loading until OnLogin answers.
            GameServerLogin.Login(OnLogin);
            op.bInLoading = true;
        }
    }

    // 刷新
    private void OnRefresh(UISystem.LoadOperation op)
    {
        ShowPrivacy();
    }

    void OnClickUDIDLogin()
    {
        UDIDLogin();
    }

    void UDIDLogin()
    {
        UISystem.Instance.ShowLoading(gameObject);
        // The loading indicator stays up across retries and is cleared only on an error or by the
        // later login steps.
        Ifree.PassPort.LoginByUdid((Ifree.CallbackData callback) =>
        {
            if (callback.Success)
            {
                // returnCode is compared with a JSON string, so success needs the string 0. Any
                // other code shows the message key passport_ plus that code, e.g. 5 gives
                // passport_5.
                if (!callback.data["returnCode"].Equals((JsonData)"0"))
                {
                    //返回值信息处理
                    UISystem.Instance.OnLoadOK(gameObject);
                    IfreeSDK.ShowAlphaMsgBox("passport_" + callback.data["returnCode"].ToString());
                }
                else if (callback.data.Contains("returnObjs") && callback.data["returnObjs"] != null)
                {
                    GameServerLogin.Login(OnLogin);
                }
                else
                {
                    DebugLog.Log("New UDID incoming! Wait for 3 seconds to relogin");
                    // Invoke finds the method by name, so renaming UDIDLogin breaks the retry; the
                    // whole UDID request repeats after 3 seconds.
                    Invoke("UDIDLogin", 3);
                }
            }
            else
            {
                // A failed request, unlike a nonzero returnCode, shows the generic http_io
                // message.
                UISystem.Instance.OnLoadOK(gameObject);
                ShowPrivacy();
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                    msg.Init("http_io", "dialog_sclose");
                });
            }
        });
    }

    /// <summary>
    /// Ons the account login.
    /// </summary>
    /// <param name='ret'>
    /// Ret.
    /// </param>
    void OnLogin(Response ret)
    {
        if (!ret.Success)
        {
            // 现实当前用户不可用
            UISystem.Instance.OnLoadOK(gameObject);
            ShowPrivacy();
            return;
        }

        // 检测返回是否设置了昵称,如果没有设置则跳转到昵称选择界面
        if (int.Parse(ret.Data["isSetNick"].ToString()) == 0)
        {
            // An isSetNick of 0 fetches user info and continues in OnCheckVersion; any other value
            // opens the nickname layer. int.Parse throws on non-integer text.
            HttpClient.Instance.Request("user.php?do=GetUserinfo", null, OnCheckVersion);
            return;
        }

        // 进入昵称选择界面
        UISystem.Instance.OnLoadOK(gameObject);
        UISystem.Instance.CreateLayer("LoginRegister/SetNickUI");
    }

    void OnClickAccountLogin()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin");
    }

    void OnClickFacebookLogin()
    {
        Singleton<IfreeSDK>.Instance.GetOAuth_Facebook((retgetoauth) =>
        {
            // A nonzero OAuth result shows a server error before any loading indicator is shown.
            if (retgetoauth != 0)
            {
                IfreeSDK.ShowAlphaMsgBox("passport_svrerror");
                return;
            }

            UISystem.Instance.ShowLoading(gameObject);
            LoginGameByFacebook();
        });
    }

    void LoginGameByFacebook()
    {
        Singleton<IfreeSDK>.Instance.LoginGameByFacebook((ret) =>
        {
            if (ret == 0)
            {
                // A successful login call may still leave no login key stored; the call then
                // repeats every 3 seconds until the key appears.
                if (!UserPassportData.hasLoginGameKey())
                {
                    Invoke("LoginGameByFacebook", 3);
                }
                else
                {
                    UISystem.Instance.ShowLoading(gameObject);
                    GameServerLogin.Login(OnLogin);
                }
            }
            else
            {
                UISystem.Instance.OnLoadOK(gameObject);
            }
        });
    }

    void OnClickVKLogin()
    {
        UISystem.Instance.ShowLoading(gameObject);
        Singleton<IfreeSDK>.Instance.LoginGameByVK((ret) =>
        {
            if (ret == 0)
            {
                if (!UserPassportData.hasLoginGameKey())
                {
                    // The retry re-enters OnClickVKLogin, which shows the loading indicator again
                    // before repeating the VK login.
                    Invoke("OnClickVKLogin", 3);
                }
                else
                {
                    GameServerLogin.Login(OnLogin);
                }
            }
            else
            {
                UISystem.Instance.OnLoadOK(gameObject);
            }
        });
    }

    /// <summary>
    /// Ons the check version.
    /// </summary>
    /// <param name='ret'>
    /// Ret.
    /// </param>
    private void OnCheckVersion(Response ret)
    {
        // A failed response does nothing, so the screen stays as it is.
        if (ret.Success) GameClient.Instance.LoadScene("update");
    }

    private Boolean ShowMetroPrivacy()
    {
        // 检测是否需要显示隐私提示
        if (!PlayerPrefs.HasKey("loginedGame"))
        {
            // Shown only while loginedGame is absent; agreeing (1) starts the UDID login and any
            // other answer quits.
            String loadName = "Language/service_chs";
            ResourceSystem.Load(loadName, delegate(UnityEngine.Object asset)
            {
                TextAsset text = asset as TextAsset;
                String htmlStr = text.text;
                Resources.UnloadAsset(text);
                UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_HtmlMsgBox", delegate(GameObject layer)
                {
                    Agree_Cancel_HtmlMsgBox agreeCancel = layer.GetComponent<Agree_Cancel_HtmlMsgBox>();
                    agreeCancel.Init(htmlStr);
                    agreeCancel.SetCallback(delegate(Int32 ret)
                    {
                        if (ret == 1)
                        {
                            UDIDLogin();
                        }
                        else
                        {
                            Application.Quit();
                        }
                    });
                });
            });
            // Returns true before the text has loaded, so a caller can skip the automatic login.
            return true;
        }

        return false;
    }

    private Boolean ShowWP8Privacy()
    {
        // 检测是否需要显示隐私提示
        if (!PlayerPrefs.HasKey("loginedGame"))
        {
            // Same agree-or-quit choice, but with the policy_age text key instead of a loaded HTML
            // file.
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
            {
                Agree_Cancel_MsgBox agreeCancel = layer.GetComponent<Agree_Cancel_MsgBox>();
                agreeCancel.Init("policy_age");
                agreeCancel.SetCallback(delegate(Int32 ret)
                {
                    if (ret == 1)
                    {
                        UDIDLogin();
                    }
                    else
                    {
                        Application.Quit();
                    }
                });
            });
            return true;
        }

        return false;
    }

    private Boolean ShowPrivacy()
    {
        // Returns false, so OnLoad always goes on to the stored-key check.
        return false;
    }
}
