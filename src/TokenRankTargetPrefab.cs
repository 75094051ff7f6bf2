/*
 * Fills one pooled rank row with a player name, rank index, token total and a head image chosen by
 * head and sex; TokenRankInterface calls Init again whenever this row is moved to a new index.
 */
using LitJson;
using UnityEngine;

public class TokenRankTargetPrefab : MonoBehaviour
{

    public BoxCollider m_boxColliderBig;
    public UITexture m_Tex;
    public BoxCollider m_boxCollider;
    public StringIDLabel m_strlabelName;
    public UILabel m_labelRank;
    public UILabel m_labelTokens;

    TokenRankInterface m_ParentScript;

    public void Init(TokenRankInterface script, JsonData data)
    {
        m_ParentScript = script;
        m_strlabelName.text = data["name"].ToString();
        m_labelRank.text = data["index"].ToString();
        m_labelTokens.text = data["tokens"].ToString();

        ResourceSystem.Load(Common.GetCardHeadPath(data["head"].ToString(), data["sex"].ToString()), (UnityEngine.Object texture) =>
        {
            m_Tex.mainTexture = texture as Texture;
        });
        return;
    }

    void Update()
    {
        // Colliders follow the small collider's size and the object's scale every frame; the big
        // one is 40 units taller than the y scale.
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
