/// <summary>
/// An agree/cancel box showing a whole text, such as the terms of service, instead of a string id.
/// </summary>
public class Agree_Cancel_HtmlMsgBox : Agree_Cancel_MsgBox
{
    public new void Init(string html)
    {
        m_labelText.text = html;
    }
}
