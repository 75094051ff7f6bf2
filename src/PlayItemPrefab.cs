using UnityEngine;
using LitJson;

public class PlayItemPrefab : MonoBehaviour {
    public BoxCollider m_boxColliderBig;                        // 大碰撞器
    public GameObject m_objBackground;                          // 整个背景
    public StringIDLabel m_strlabelContent;                     // 显示内容
    public StringIDLabel m_strlabelTitle;                       // 显示标题
    public BoxCollider m_boxCollider;                           // 碰撞器
    public UISprite m_uiSpriteBackground;                       // 背景纹
    public float m_fStart;                                      // 偏移

    private PlayGroundInterface m_script;                       // 绑定脚本
    private string m_ID;                                        // 游戏ID
    private JsonData m_JsData;                                  // 原始数据

    public void Init(PlayGroundInterface script, JsonData data) {

        m_script = script;
        m_JsData = data;
        m_ID = data["id"].ToString();


        // Title and description come from the string table by id, e.g. id 2 gives
        // "arcade_g2_name".
        m_strlabelTitle.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("arcade_g" + m_ID + "_name");

        // The description and time range are shown for every stat except "3", which shows none; a
        // reused row must not keep the last game's text.
        if (data["stat"].ToString() != "3") {
            m_strlabelContent.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("arcade_g" + m_ID + "_desc") + "\n(" + Common.GetTime(data["starttime"].ToString()) + "-" + Common.GetTime(data["endtime"].ToString()) + ")";
        }
        else {
            m_strlabelContent.text = string.Empty;
        }

        // Only stat "1" leaves the row clickable; any other state turns off both colliders, and a
        // reused row turns them on again for an open game.
        if (data["stat"].ToString() != "1") {
            m_boxColliderBig.enabled = false;
            m_boxCollider.enabled = false;
        }
        else {
            m_boxColliderBig.enabled = true;
            m_boxCollider.enabled = true;
        }
    }

    void Update() {
        m_boxCollider.center = new Vector3(m_boxCollider.size.x / 2, 0.0f, -1.0f);
        // The text wraps inside the background width less the offset and a 10-unit margin.
        m_strlabelContent.lineWidth = (int)(m_objBackground.transform.localScale.x - Mathf.Abs(m_fStart) - 10.0f);

        // 下方规定区域可点击
        m_boxColliderBig.center = new Vector3(m_boxCollider.gameObject.transform.localScale.x / 2, 0, 0);
        // The large collider is 40 units taller than the small one's object scale, so the strip
        // below it can be clicked too.
        m_boxColliderBig.size = new Vector3(m_boxCollider.gameObject.transform.localScale.x, m_boxCollider.gameObject.transform.localScale.y + 40.0f, 1.0f);
    }

    // 不选中时切换成灰色
    public void Cancel() {
        m_uiSpriteBackground.spriteName = "black";
    }

    // 选中时切换成蓝色
    public void Active() {
        m_uiSpriteBackground.spriteName = "blue";
    }

    // 返回游戏ID
    public string GetID() {
        // A row never initialised returns an empty id, which Select and the search treat as no
        // selection.
        if (m_ID == null) {
            return string.Empty;
        }
        return m_ID;
    }

    #region Button Clicked

    // 切换到选择界面
    void OnClickItem() {
        m_script.Select(this);
    }
    #endregion
}
