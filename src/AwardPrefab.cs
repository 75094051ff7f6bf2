using LitJson;
using UnityEngine;

/// <summary>
/// One row of the salary award list: the kind of award and its amount.
/// </summary>
public class AwardPrefab : MonoBehaviour
{
    public StringIDLabel m_strlabelType;
    public UILabel m_labelValue;

    public void Init(JsonData award)
    {
        m_strlabelType.stringID = "award_type_" + award["AwardType"].ToString();
        m_labelValue.text = award["AwardValue"].ToString();
    }
}
