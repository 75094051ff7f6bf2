using UnityEngine;

/// <summary>
/// A question with agree and cancel; either button closes the box and hands the callback 1 for
/// agree, 0 for cancel.
/// </summary>
public class Agree_Cancel_MsgBox : MonoBehaviour
{
    public StringIDLabel m_labelText;

    private CallbackInt m_callback;

    public void Init(string textID)
    {
        m_labelText.stringID = textID;
    }

    public void SetCallback(CallbackInt callback)
    {
        m_callback = callback;
    }

    void OnClickAgree()
    {
        Close(1);
    }

    void OnClickCancel()
    {
        Close(0);
    }

    private void Close(int ret)
    {
        Destroy(gameObject);
        if (m_callback != null)
        {
            m_callback(ret);
        }
    }
}
