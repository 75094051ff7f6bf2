/*
 * One row in a server list. It shows a server name, reports clicks upward with its server ID
 * through OnClickServerElement, and turns blue when selected. Clicks on the row that is already
 * selected are not reported.
 */
using UnityEngine;
using System;

public class LoginServerElement : MonoBehaviour
{
    /// <summary>
    /// 玩家服务器的面板
    /// </summary>
    public UISprite m_sprBackground;

    /// <summary>
    /// 服务器名称的标签
    /// </summary>
    public UILabel m_labelServerName;

    /// <summary>
    /// 是否为已选择的服务器
    /// </summary>
    private bool m_bIsSelect = false;

    /// <summary>
    /// 服务器的序号
    /// -1标示未配置
    /// </summary>
    private Int32 m_n32Index = -1;

    /// <summary>
    /// 服务器的ID
    /// </summary>
    private String m_strID = String.Empty;
     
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
    /// <summary>
    /// 根据给出的数据容器类型更新显示内容
    /// </summary>
    public void setServer(Int32 index, String id, String name, Boolean isSelect)
    {
        // 设置服务器的ID
        m_n32Index = index;
        m_strID = id;
        m_labelServerName.text = name;
        // A false isSelect leaves the previous selection state unchanged.
        if (isSelect) OnSelectServer(m_strID);
    }

    /// <summary>
    /// 点击区服列表中某一个区服时触发
    /// </summary>
    void OnClick()
    {
        // 如果是已经是选中状态,则不传递数据
        if (!m_bIsSelect) SendMessageUpwards("OnClickServerElement", m_strID, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Selection is decided purely by ID match, so sending one ID to every row leaves only the
    /// matching row selected and blue.
    /// </summary>
    void OnSelectServer(String id)
    {
        // 如果选择的服务器未本区服,则设置为选中状态
        if (id.Equals(m_strID))
        {
            m_bIsSelect = true;
            m_sprBackground.spriteName = "blue";
        }
        else
        {
            m_bIsSelect = false;
            m_sprBackground.spriteName = "black";
        }
    }
}
