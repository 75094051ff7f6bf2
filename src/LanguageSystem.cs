/*
 * Hands out the string table for the language set on GameClient. Each table is loaded from
 * "Language/UIString_" plus the language name on first use and cached per language, so switching
 * language loads the new table once and keeps the old one for later.
 */
using System.Collections.Generic;
using UnityMultiLanguage;

/// <summary>
/// The language of the settings and its string table.
/// </summary>
public class LanguageSystem : Singleton<LanguageSystem>
{
    private readonly Dictionary<string, StringTable> m_tables = new Dictionary<string, StringTable>();

    public string CurrentLanguage
    {
        get { return GameClient.Instance.m_strLanguage; }
    }

    public StringTable IDTable
    {
        get
        {
            StringTable table;
            if (!m_tables.TryGetValue(CurrentLanguage, out table))
            {
                table = new StringTable("Language/UIString_" + CurrentLanguage);
                m_tables[CurrentLanguage] = table;
            }
            return table;
        }
    }
}
