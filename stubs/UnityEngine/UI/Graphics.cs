// Stands in for the Unity engine: the UI graphics (Graphic, Text, Image), mesh effects and GraphicRaycaster.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// The material getter returns null here, where Unity's would return the default material.
        /// </summary>
        [SerializeField] Material m_Material;

        public Color color { get { return m_Color; } set { m_Color = value; } }

        // Null means the default UI material.
        public Material material { get { return m_Material; } set { m_Material = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] bool m_BestFit;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        // The sprite's size in pixels, one pixel a unit.
        public void SetNativeSize()
        {
            if (m_Sprite == null)
                return;
            Rect r = m_Sprite.rect;
            // Unity also divides by the pixels per unit and sets anchorMax to anchorMin; this stub
            // does neither.
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    public class Outline : Shadow
    {
    }

    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
