/*
 * Runs the nickname setup screen, where the player picks a sex, types or rolls a name, optionally
 * enters an invite code, and submits. Loading reads three name tables for the current language,
 * defaults the sex to man and reports lost point 1. A successful submission stores the loginedGame
 * flag, reports lost point 2 and loads the update scene. Rolling a name reads the name tables, so
 * it depends on their loading.
 */
using System;
using Ifree;
using UnityEngine;
using LitJson;

/// <summary>
/// Set nick interface.
/// </summary>
public class SetNickInterface : MonoBehaviour
{
    public UISprite m_objWomanBackground;

    public UISprite m_objManBackground;

    public UISprite m_objIconSex;

    public UIInput m_objName;

    public UIInput m_objCode;

    public GameObject m_objRandomButton;

    public GameObject m_objLeft;

    public GameObject m_objRight;

    /// <summary>
    /// Local y the panel moves to while the name input is selected; it returns to 0 otherwise.
    /// </summary>
    public Single m_fKeyboardHeight = 250;

    private JsonData m_objLastNameTable;

    private JsonData m_objManNameTable;

    private JsonData m_objWomanNameTable;

    /// <summary>
    /// 0 for man, 1 for woman; sent as the Sex field.
    /// </summary>
    private Int32 m_n32Sex;

    void OnLoad(UISystem.LoadOperation op)
    {
        m_objCode.text = String.Empty;

        // The random name button is shown only for chs; nothing here hides it again.
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            m_objRandomButton.SetActive(true);
        }

        {
            String filename = "last_name_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;
            // The three tables load in a chain, each inside the previous callback, and a missing
            // asset stops the chain, leaving that table and every later one unset.
            ResourceSystem.Load("Language/" + filename, delegate(UnityEngine.Object asset)
            {
                if (asset == null)
                    return;

                TextAsset objTextAsset = asset as TextAsset;
                this.m_objLastNameTable = JsonMapper.ToObject(objTextAsset.text);
                // The JSON is parsed before the asset is unloaded.
                Resources.UnloadAsset(objTextAsset);

                filename = "man_name_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;
                ResourceSystem.Load("Language/" + filename, delegate(UnityEngine.Object asset1)
                {
                    if (asset1 == null)
                        return;

                    objTextAsset = asset1 as TextAsset;
                    this.m_objManNameTable = JsonMapper.ToObject(objTextAsset.text);
                    Resources.UnloadAsset(objTextAsset);

                    filename = "woman_name_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;
                    ResourceSystem.Load("Language/" + filename, delegate(UnityEngine.Object asset2)
                    {
                        if (asset2 == null)
                            return;

                        objTextAsset = asset2 as TextAsset;
                        this.m_objWomanNameTable = JsonMapper.ToObject(objTextAsset.text);
                        Resources.UnloadAsset(objTextAsset);
                    });
                });
            });
        }

        // Sets the default sex to man; for chs this also rolls a name from the tables.
        OnClickMan();

        WWWForm form = new WWWForm();
        form.AddField("LostPoint", "1");
        // Reports lost point 1 on entering the screen; the reply is only logged.
        HttpClient.Instance.Request("user.php?do=EditLostPoint", form, OnAckLostPoint);
    }

    void OnAckLostPoint(Response res)
    {
        DebugLog.Log("Receive Lost Point ");
    }

    void Update()
    {
        // 设置高度
        Vector3 pos = transform.localPosition;
        // Checked every frame: while the name input is selected the panel rises to
        // m_fKeyboardHeight and both side objects hide.
        if (m_objName.selected)
        {
            pos.y = m_fKeyboardHeight;
            m_objLeft.SetActive(false);
            m_objRight.SetActive(false);
        }
        else
        {
            m_objLeft.SetActive(true);
            m_objRight.SetActive(true);
            pos.y = 0;
        }
        transform.localPosition = pos;
    }

    /// <summary>
    /// 确定设置昵称
    /// </summary>
    void OnClickStart()
    {
        // 检测名字是否符合要求
        if (!Common.CheckStringIllegal(m_objName.text, m_objName.label.font))
        {
            IfreeSDK.ShowAlphaMsgBox("login_gameNameErr");
            return;
        }

        // 选择ID正常,提交服务器接口
        WWWForm form = new WWWForm();
        form.AddField("NickName", m_objName.text);
        // Russian takes the invite code from the input field; other languages send the stored
        // passport invite code only when it is non-empty.
        if (GameClient.Instance.m_strLanguage == "ru")
        {
            form.AddField("InviteCode", m_objCode.text);
        }
        else if (!String.IsNullOrEmpty(UserPassportData.InviteCode))
        {
            form.AddField("InviteCode", UserPassportData.InviteCode);
        }

        form.AddField("Sex", this.m_n32Sex.ToString());
        HttpClient.Instance.Request("user.php?do=EditNickName", form, OnAckEnterGame);
        UISystem.Instance.ShowLoading(gameObject);
    }

    /// <summary>
    /// Ons the name login.
    /// </summary>
    /// <param name='res'>
    /// Res.
    /// </param>
    void OnAckEnterGame(Response res)
    {
        // For master logins the EditNickName reply is not inspected; Master.Pcheck decides success
        // instead.
        if (GameClient.Instance.m_LoginType == GameClient.LoginType.Login_Master)
        {
            Master.Pcheck((retPcheck) =>
            {
                UISystem.Instance.OnLoadOK(gameObject);
                // 如果失败,则返回
                if (!retPcheck.Success)
                {
                    m_objName.text = string.Empty;
                    return;
                }
                UISystem.Instance.OnLoadOK(gameObject);

                // 如果成功,则显示第二个界面
                PlayerPrefs.SetString("loginedGame", "true");
                // Save writes loginedGame immediately; the login screens show their privacy prompt
                // only while this key is absent.
                PlayerPrefs.Save();
                WWWForm form = new WWWForm();
                form.AddField("LostPoint", "2");
                // Lost point 2 is sent with no callback, so its reply is ignored.
                HttpClient.Instance.Request("user.php?do=EditLostPoint", form, null);
                GameClient.Instance.LoadScene("update");
            });
        }
        else
        {
            UISystem.Instance.OnLoadOK(gameObject);
            // 如果失败,则返回
            if (!res.Success)
            {
                m_objName.text = string.Empty;
                return;
            }

            // 如果成功,则显示第二个界面
            PlayerPrefs.SetString("loginedGame", "true");
            PlayerPrefs.Save();
            WWWForm form = new WWWForm();
            form.AddField("LostPoint", "2");
            HttpClient.Instance.Request("user.php?do=EditLostPoint", form, null);
            MATPlugins.MATtrackAction(MATPlugins.EventID.Register, 0, null);
            GameClient.Instance.LoadScene("update");
        }
    }

    void OnClickWoman()
    {
        m_n32Sex = 1;
        // The active sex uses the _2 background and the other the _1 background; MakePixelPerfect
        // then resizes both to their new sprites.
        m_objManBackground.spriteName = "background_male_1";
        m_objWomanBackground.spriteName = "background_female_2";
        m_objIconSex.spriteName = "nichengnv";
        m_objWomanBackground.MakePixelPerfect();
        m_objManBackground.MakePixelPerfect();
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            OnClickRandom();
        }
    }

    void OnClickRandom()
    {
        // Range(int, int) excludes its upper bound, so Count lets every entry be picked.
        String lastName = m_objLastNameTable["name"][UnityEngine.Random.Range(0, m_objLastNameTable["name"].Count)].ToString();
        // The result is the last name with a man or woman given name appended and no separator; a
        // table of 3 entries yields indices 0 to 2.
        if (m_n32Sex == 0)
        {
            lastName = lastName + m_objManNameTable["name"][UnityEngine.Random.Range(0, m_objManNameTable["name"].Count)].ToString();
        }
        else
        {
            lastName = lastName + m_objWomanNameTable["name"][UnityEngine.Random.Range(0, m_objWomanNameTable["name"].Count)].ToString();
        }
        m_objName.text = lastName;
    }

    void OnClickMan()
    {
        m_n32Sex = 0;
        m_objIconSex.spriteName = "nichengnan";
        m_objManBackground.spriteName = "background_male_2";
        m_objWomanBackground.spriteName = "background_female_1";
        m_objWomanBackground.MakePixelPerfect();
        m_objManBackground.MakePixelPerfect();
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            OnClickRandom();
        }
    }
}
