using UnityEngine;

/// <summary>
/// A label showing the string of its stringID in the current language, or the id itself where the
/// table has none.
/// </summary>
public class StringIDLabel : UILabel
{
    private string m_strStringID = string.Empty;

    public string stringID
    {
        get { return m_strStringID; }
        set
        {
            m_strStringID = value;
            if (!string.IsNullOrEmpty(value))
            {
                text = Lookup();
            }
        }
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(m_strStringID))
        {
            text = Lookup();
        }
    }

    /// <summary>
    /// Shows the string with {0}, {1}... replaced by the arguments.
    /// </summary>
    public void Format(params object[] args)
    {
        text = string.Format(Lookup(), args);
    }

    private string Lookup()
    {
        return LanguageSystem.Instance.IDTable.GetUIString(m_strStringID) ?? m_strStringID;
    }
}
