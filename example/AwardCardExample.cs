using UnityEngine;

/// <summary>
/// Example: fills an award card, a control that other screens fill, with card 105 at level 3, and
/// plays the engine's part of an app resume ("Resume" sends OnApplicationPause(false)). Open it in
/// the host with "open Example/AwardCard".
/// </summary>
public class AwardCardExample : MonoBehaviour
{
    public GameObject m_objCardPrefab;

    void Start()
    {
        GameObject card = Instantiate(m_objCardPrefab) as GameObject;
        card.transform.parent = transform;
        card.GetComponent<AwardCardPrefab>().Init(Singleton<CardDataBase>.Instance.GetCardForID("105"), 3);
    }

    void OnClickResume()
    {
        BroadcastMessage("OnApplicationPause", false);
    }
}
