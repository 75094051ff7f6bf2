/*
 * Fills one roulette record row with a player name, a time converted by Common.GetTime and a head
 * image chosen by head and sex. Each frame it also resizes the row's two colliders to match the
 * row object's scale.
 */
using LitJson;
using UnityEngine;
using UnityMultiLanguage;

public class RouletteResult : MonoBehaviour
{
    public BoxCollider m_boxColliderBig;
    public UITexture m_Tex;
    public BoxCollider m_boxCollider;
    public StringIDLabel m_strlabelName;
    public StringIDLabel m_strlabelContent;
    public UILabel m_labelTime;
    RouletteMyRecords m_ParentScript;

    public void Init(RouletteMyRecords script, JsonData data)
    {
        m_ParentScript = script;
        m_strlabelName.text = data["name"].ToString();
        string[] str = { data["prize"]["bigPrize"].ToString() };
        m_labelTime.text = Common.GetTime(data["time"].ToString()).ToString();
        ResourceSystem.Load(Common.GetCardHeadPath(data["head"].ToString(),data["sex"].ToString()), (UnityEngine.Object texture) =>
        {
            m_Tex.mainTexture = texture as Texture;
        });
        return;
    }

    void Update()
    {
        // The small collider is centred on half its own width; the big one is centred on half the
        // object's x scale and spans that scale, 40 units taller than the y scale.
        m_boxCollider.center = new Vector3(m_boxCollider.size.x / 2, 0, -1);
        m_boxColliderBig.center = new Vector3(m_boxCollider.gameObject.transform.localScale.x / 2, 0, 0);
        m_boxColliderBig.size = new Vector3(m_boxCollider.gameObject.transform.localScale.x, m_boxCollider.gameObject.transform.localScale.y + 40, 1);
    }

    public void Cancel()
    {

    }

    public void Active()
    {

    }

    void OnClickItem()
    {
        DebugLog.Log("Click");
    }
}
