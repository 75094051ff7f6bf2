using UnityEngine;

/// <summary>
/// A message with one button; the button closes the box and hands the callback 0.
/// </summary>
public class Alpha_MsgBox : MonoBehaviour
{
    public StringIDLabel m_labelText;
    public StringIDLabel m_labelButton;

    private CallbackInt m_callback;

    public void Init(string textID, string buttonID)
    {
        m_labelText.stringID = textID;
        m_labelButton.stringID = buttonID;
    }

    public void SetCallback(CallbackInt callback)
    {
        m_callback = callback;
    }

    void OnClickButton()
    {
        Destroy(gameObject);
        if (m_callback != null)
        {
            m_callback(0);
        }
    }
}
