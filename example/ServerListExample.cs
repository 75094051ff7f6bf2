using UnityEngine;

/// <summary>
/// Example: plays the part of the server list that LoginServerElement rows belong to, a list this
/// project does not hold. It fills the rows and answers a row's click by telling every row which
/// server is now chosen. Open it in the host with "open Example/ServerList".
/// </summary>
public class ServerListExample : MonoBehaviour
{
    public UIGrid m_Grid;
    public GameObject m_objRowPrefab;

    void Start()
    {
        string[] names = { "Avalon", "Camelot", "Lyonesse" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject row = Instantiate(m_objRowPrefab) as GameObject;
            row.transform.parent = m_Grid.transform;
            row.name = names[i];
            row.GetComponent<LoginServerElement>().setServer(i, (i + 1).ToString(), names[i], i == 0);
        }
        m_Grid.Reposition();
    }

    void OnClickServerElement(string id)
    {
        BroadcastMessage("OnSelectServer", id);
    }
}
