using LitJson;
using UnityEngine;

namespace UnityMultiLanguage
{
    /// <summary>
    /// UI strings of one language by id, read from a JSON object in the Resources folders.
    /// </summary>
    public class StringTable
    {
        private readonly JsonData m_table;

        public StringTable(string path)
        {
            TextAsset asset = Resources.Load(path) as TextAsset;
            m_table = JsonMapper.ToObject(asset != null ? asset.text : "{}");
        }

        /// <summary>
        /// The string of the id, or null when the table has none.
        /// </summary>
        public string GetUIString(string id)
        {
            return m_table.ContainsKey(id) ? m_table[id].ToString() : null;
        }
    }
}
