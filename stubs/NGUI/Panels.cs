// Stand-in for NGUI 2.x's grid, panel, draggable panel and spring panel: the members the game's
// scripts call, doing their work on the engine stand-in.
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    /// <summary>Lays the active children out by name, one cell apart downwards.</summary>
    public void Reposition()
    {
        Transform[] children = Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i))
            .Where(t => t.gameObject.activeSelf).OrderBy(t => t.name, System.StringComparer.Ordinal).ToArray();
        for (int i = 0; i < children.Length; i++)
        {
            children[i].localPosition = new Vector3(0, -i * cellHeight, children[i].localPosition.z);
        }
    }
}

public class UIPanel : MonoBehaviour
{
    /// <summary>The clipped area: offset x, y and size z, w.</summary>
    public Vector4 clipRange;
}

public class UIDraggablePanel : MonoBehaviour
{
    Vector3 m_vec3Start;

    void Awake()
    {
        m_vec3Start = transform.localPosition;
    }

    /// <summary>Moves the content as a finger drag does: the panel moves and its clip stays on screen.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            panel.clipRange = new Vector4(cr.x - relative.x, cr.y - relative.y, cr.z, cr.w);
        }
    }

    /// <summary>Puts the content back at the top.</summary>
    public void ResetPosition()
    {
        MoveRelative(m_vec3Start - transform.localPosition);
    }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
    }
}
