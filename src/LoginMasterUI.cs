/*
 * Drives a login screen that signs in through the platform account system. On load, a stored game
 * login key skips the buttons and logs straight into the game server. Otherwise the player starts
 * the platform login by button, then the account login. New accounts then go through Pselect and
 * the game server login to the nickname layer. Returning accounts log into the game server, fetch
 * user info and load the update scene. Most failure paths clear the loading indicator and show an
 * error box.
 */
using System;
using LitJson;
using Ifree;
using UnityEngine;

public class LoginMasterUI : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Only sprites from the ui_text atlas are made pixel perfect; others keep their set size.
    /// </summary>
    void Start()
    {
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
            // With a stored login key the game server login runs without user input, and
            // bInLoading keeps the layer loading until OnLogin answers.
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
        LoginPlatform();
	}

    void LoginPlatform()
    {
		UISystem.Instance.ShowLoading (gameObject);
        // A result of 0 moves on to the account login; any other result only clears the loading
        // indicator so the player can try again.
        Singleton<TordaViaSDK>.Instance.Login((ret) =>
        {
			if(ret == 0)
			{
				Master.Login(OnMasterLogin);
			}
            else
            {
				UISystem.Instance.OnLoadOK (gameObject);
            }
        });
    }

	/// <summary>
	/// Ons the m account login.
	/// </summary>
	/// <param name='ret'>
	/// Ret.
	/// </param>
	void OnMasterLogin(Response ret)
	{
        // A failed account login clears loading and stops here; only a successful reply containing
        // a current entry goes on.
        if (!ret.Success)
		{
			UISystem.Instance.OnLoadOK (gameObject);
            ShowPrivacy();
            return;
        }

        DebugLog.Log(ret.Data.ToJson());

        // A successful reply without a current entry is treated as a server error and shows the
        // http_io message.
        if (!ret.Data.Contains("current"))
        {
			UISystem.Instance.OnLoadOK (gameObject);
            ShowPrivacy();
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
            {
                Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                msg.Init("http_io", "dialog_sclose");
            });
			UISystem.Instance.OnLoadOK (gameObject);
            return;
        }


        // The explicit cast needs new to be a JSON boolean, as LitJson throws InvalidCastException
        // for any other type. True leads through Pselect and the game server login to the nickname
        // layer.
        if ((bool)ret.Data["new"])
        {
            // 如果是新用户,进入昵称选择界面
            Master.Pselect((retPselect) =>
            {
                DebugLog.Log("GameClient.Instance.MLogin.Pselect bak");
                // Pselect counts as successful only with Status 1; any other status stops before
                // the game server login.
                if (retPselect.Status != 1)
                {
                    DebugLog.Log("!retPselect.Success");
					UISystem.Instance.OnLoadOK (gameObject);
                    ShowPrivacy();
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                    {
                        Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                        msg.Init("http_io", "dialog_sclose");
                    });
                    return;
                }
                DebugLog.Log("   -- retPselect.Success");
                GameServerLogin.Login((retMpLogin) =>
                {
                    DebugLog.Log("GameClient.Instance.MLogin.MpLogin bak");
                    if (!retMpLogin.Success)
                    {
						UISystem.Instance.OnLoadOK (gameObject);
                        ShowPrivacy();
                        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                        {
                            Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                            msg.Init("http_io", "dialog_sclose");
                        });
                        return;
                    }

					// Loading ends only after the game server login succeeds, right before the
					// nickname layer opens.
					UISystem.Instance.OnLoadOK (gameObject);
                    UISystem.Instance.CreateLayer("LoginRegister/SetNickUI");
                });

            });
        }
        else
        {
            GameServerLogin.Login((retMpLogin) =>
            {
                if (!retMpLogin.Success)
                {
					UISystem.Instance.OnLoadOK (gameObject);
                    ShowPrivacy();
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                    {
                        Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                        msg.Init("http_io", "dialog_sclose");
                    });
                    return;
                }

                // Returning accounts fetch user info before the scene change; a failed fetch
                // clears the loading indicator and stays on this screen.
                HttpClient.Instance.Request("user.php?do=GetUserinfo", null, (retInfo)=>
                {
					UISystem.Instance.OnLoadOK (gameObject);

                    if (retInfo.Success)
                    {
                        GameClient.Instance.LoadScene("update");
                    }
                });
            });
        }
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
            // opens the nickname layer below. int.Parse throws if the value is not an integer.
            HttpClient.Instance.Request("user.php?do=GetUserinfo", null, OnCheckVersion);
            return;
        }

        // 进入昵称选择界面
        UISystem.Instance.OnLoadOK(gameObject);
        UISystem.Instance.CreateLayer("LoginRegister/SetNickUI");
    }

    /// <summary>
    /// Ons the check version.
    /// </summary>
    /// <param name='ret'>
    /// Ret.
    /// </param>
    void OnCheckVersion(Response ret)
    {
        // A failed response does nothing, so the screen stays as it is.
        if (ret.Success) GameClient.Instance.LoadScene("update");
    }

    private Boolean ShowMetroPrivacy()
    {
        // 检测是否需要显示隐私提示
        if (!PlayerPrefs.HasKey("loginedGame"))
        {
            // The prompt appears only while the loginedGame key is absent; SetNickInterface stores
            // that key after a nickname is accepted.
            String loadName = "Language/service_chs";
            ResourceSystem.Load(loadName, delegate(UnityEngine.Object asset)
            {
                TextAsset text = asset as TextAsset;
                String htmlStr = text.text;
                // The text is copied into htmlStr before the asset is unloaded, so the message box
                // still has it.
                Resources.UnloadAsset(text);
                UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_HtmlMsgBox", delegate(GameObject layer)
                {
                    Agree_Cancel_HtmlMsgBox agreeCancel = layer.GetComponent<Agree_Cancel_HtmlMsgBox>();
                    agreeCancel.Init(htmlStr);
                    agreeCancel.SetCallback(delegate(Int32 ret)
                    {
                        // Agreeing (1) starts the platform login; any other answer quits the
                        // application.
                        if (ret == 1)
                        {
                            LoginPlatform();
                        }
                        else
                        {
                            Application.Quit();
                        }
                    });
                });
            });
            // Returns true as soon as the prompt is requested, before the text has loaded, so a
            // caller can skip the automatic login.
            return true;
        }

        return false;
    }

    private Boolean ShowWP8Privacy()
    {
        // 检测是否需要显示隐私提示
        if (!PlayerPrefs.HasKey("loginedGame"))
        {
            // Same agree-or-quit choice as ShowMetroPrivacy, but shows the policy_age text key
            // instead of a loaded HTML file.
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
            {
                Agree_Cancel_MsgBox agreeCancel = layer.GetComponent<Agree_Cancel_MsgBox>();
                agreeCancel.Init("policy_age");
                agreeCancel.SetCallback(delegate(Int32 ret)
                {
                    if (ret == 1)
                    {
                        LoginPlatform();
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
