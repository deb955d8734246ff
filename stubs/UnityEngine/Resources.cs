// Stands in for the Unity engine: Resources and TextAsset.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        // A registered asset first, else a text file under Resources/ beside the program, else null.
        public static T Load<T>(string path) where T : Object
        {
            if (Engine.s_Resources.TryGetValue(path, out Object asset))
                return asset as T;
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
                return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder))
                return null;
            // Any extension matches here, where Unity loads a text asset only from its text file
            // types, such as .txt, .json or .bytes.
            foreach (string candidate in Directory.GetFiles(folder, Path.GetFileName(file) + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(candidate) != Path.GetFileName(file))
                    continue;
                TextAsset text = new TextAsset(File.ReadAllText(candidate));
                text.name = Path.GetFileName(path);
                return text as T;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }

        public override string ToString() { return m_Text; }
    }
}
