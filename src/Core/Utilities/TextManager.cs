/*
 * Localised texts: a table of key=value lines loaded from Resources/text_<language>. getString
 * gives the text of a key, or the key itself when the table has none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Utilities
{
    public class TextManager : SingletonBase<TextManager>
    {
        public string language = "en";
        private Dictionary<string, string> _texts;

        public override void Init()
        {
            _texts = new Dictionary<string, string>();
            TextAsset textAsset = Resources.Load<TextAsset>("text_" + language);
            if (textAsset == null)
            {
                return;
            }
            foreach (string line in textAsset.text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0 && !line.StartsWith("#"))
                {
                    _texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }

        public string getString(string key)
        {
            string text;
            if (key != null && _texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }
    }
}
