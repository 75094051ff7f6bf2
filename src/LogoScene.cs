/*
 * Runs the logo screen. It shows version and contact text, enables clicking once the fade-in
 * finishes, and on a click loads the login scene.
 */
using System;
using Ifree;
using UnityEngine;

public class LogoScene : MonoBehaviour
{
    public TweenColor m_pobjText;

    public UITexture m_pobjBackground;

    public UILabel m_pobjVersion;

    void Start()
    {
        String strver = "ver: " + GameClient.Instance.m_strGameVersion + " Build: " + GameClient.Instance.m_strBuildTime;
        strver += "\nContact: " + GameClient.Instance.m_strSupportEmail;
        m_pobjVersion.text = strver;
        // Background music is disabled while other media is already playing.
        if (GameClient.Instance.Connector.MediaIsOutsidePlaying())
        {
            AudioSystem.DisableBGM = true;
        }

        if (!PlayerPrefs.HasKey("InstallGame"))
        {
            PlayerPrefs.SetString("InstallGame", "true");
        }
    }

    void OnFadeIn()
    {
        // 播放按任意键继续的文本
        m_pobjText.Play(true);

        // 激活脚本的碰撞
        m_pobjBackground.collider.enabled = true;
    }

    /// <summary>
    /// 单击画面
    /// </summary>
    void OnClick()
    {
        // 取消碰撞
        m_pobjBackground.collider.enabled = false;

        // The collider is turned off first so repeated clicks cannot start the scene load twice.
        GameClient.Instance.LoadScene("login");

        MATPlugins.MATtrackAction(MATPlugins.EventID.Open, 0, null);
    }
}
