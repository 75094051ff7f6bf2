// Stand-in for the NGUI 2.x widget kit: widgets, labels, sprites, textures, atlases, fonts, buttons,
// inputs and the camera's selection. Not NGUI's code: the members the game's scripts call, doing
// their work on the engine stand-in.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int lineWidth;
    public UIFont font;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public UIAtlas atlas;

    /// <summary>Puts the sprite on whole pixels.</summary>
    public void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    bool m_bColorSet;
    Color m_colorDefault;

    /// <summary>The colour of the button's widget at rest; taken from the widget until set.</summary>
    public Color defaultColor
    {
        get
        {
            if (!m_bColorSet && Target != null) { m_colorDefault = Target.color; m_bColorSet = true; }
            return m_colorDefault;
        }
        set { m_colorDefault = value; m_bColorSet = true; }
    }

    UIWidget Target { get { return GetComponentInChildren<UIWidget>(); } }

    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        if (Target != null) Target.color = shouldBeEnabled ? defaultColor : disabledColor;
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;

    public string text
    {
        get { return label.text; }
        set { label.text = value; }
    }

    /// <summary>True while the camera's selection is this input.</summary>
    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
        set { UICamera.selectedObject = value ? gameObject : null; }
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The object last pressed.</summary>
    public static GameObject selectedObject;
}
