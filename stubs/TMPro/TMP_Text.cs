// Stands in for TextMeshPro (TMPro): the text components and the input validator base.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";

        public string text { get { return m_text; } set { m_text = value ?? ""; } }
    }

    // Text in the world.
    public class TextMeshPro : TMP_Text
    {
    }

    // Text on a canvas.
    public class TextMeshProUGUI : TMP_Text
    {
    }

    // Decides for each typed character what goes in (the character, another, or '\0' for nothing).
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
