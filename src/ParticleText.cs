/*
 * Shows a "+"-prefixed green label on a UI canvas that tracks a world object's screen position,
 * rises, and fades out. SetTextData fills the Text, Outline and RectTransform references and
 * places the label once. After that, Update calls RepositionText every frame: it maps the followed
 * object through the main camera into canvas coordinates, adds a growing upward offset, and fades
 * alpha after half a second. When alpha drops below 0.1, or the followed object is inactive in the
 * hierarchy, the GameObject is handed to Poolable.TryPool. SetTextData has to run before the first
 * Update, because RepositionText uses the references it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;


/// <summary>
/// 这是一个跟随着物体位置变动的,飘起来渐渐消失特效的文字
/// 这个文字必须放在Canvas中
/// </summary>
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Text))]
public class ParticleText : MonoBehaviour
{
    private Text m_text;
    private Outline m_Outline;
    private RectTransform m_rectTransform;
    /// <summary>
    /// Seconds counted while the followed object is active; fading starts once this passes 0.5.
    /// </summary>
    private float m_TextShowTime;

    public RectTransform targetCanvas;
    public Transform objectToFollow;
    



    /// <summary>
    /// 设置这个物体的文字跟踪特效的主要数据
    /// </summary>
    /// <param name="text">文字内容</param> 
    /// <param name="targetTransform">要跟踪（位置）的物体【position】</param>
    /// <param name="progressPanel">【手机里面的分辨率大小的参考】</param>

    public void SetTextData(string text,Transform targetTransform, RectTransform progressPanel)
    {
        m_text = GetComponent<Text>();
        m_text.text = "+" + text;
        targetCanvas = progressPanel;
        objectToFollow = targetTransform;
        // Resetting the offset here makes each call start the rise from the object's position.
        Offset = new Vector2(0f, 0f);

        m_text.color = new Color(60f / 255f, 255f / 255f, 0f);
        m_Outline = GetComponent<Outline>();
        m_Outline.effectColor = new Color(0f, 0f, 0f);
        // Restarting the timer gives each call another half second at full opacity.
        m_TextShowTime = 0f;
        m_rectTransform = GetComponent<RectTransform>();
       RepositionText();
    }


    private void Update()
    {
       RepositionText();
    }

    private Vector2 positionCorrection= new Vector2(0f, 100f);
    private Vector2 Offset = new Vector2(0f, 0f);
    private void RepositionText()
    {
        // Each frame moves Offset by a deltaTime fraction of the remaining distance to (0, 80), so
        // the rise slows as it nears 80 units. At 60 fps the first frame moves it about 80/60 ≈
        // 1.33 units.
        Offset = Vector2.Lerp(Offset, new Vector2(0f, 80f), Time.deltaTime);
        if (objectToFollow.gameObject.activeInHierarchy)
        {
            // Takes a point 2.8 world units above the object and converts it to viewport
            // coordinates, where 0..1 spans the camera view.
            Vector2 targetAnchorsMin = Camera.main.WorldToViewportPoint(new Vector3(objectToFollow.position.x, objectToFollow.position.y + 2.8f, objectToFollow.position.z));
            // Scales the viewport point by the canvas size and subtracts half of it, which
            // measures from the canvas centre. For example, x 0.75 on a 1080-wide canvas gives
            // 0.75*1080 - 540 = 270.
            Vector2 myScreenPoint = new Vector2(targetAnchorsMin.x * targetCanvas.sizeDelta.x - targetCanvas.sizeDelta.x * .5f, targetAnchorsMin.y * targetCanvas.sizeDelta.y - targetCanvas.sizeDelta.y * .5f);
            m_rectTransform.anchoredPosition = myScreenPoint + Offset;
            
            m_TextShowTime += Time.deltaTime;
            if (m_TextShowTime > .5)
            {
                // Alpha moves toward 0 by a 2*deltaTime fraction per frame, so it never reaches
                // zero exactly; the 0.1 check below ends the effect instead.
                m_text.color = Color.Lerp(m_text.color, new Color(m_text.color.r, m_text.color.g, m_text.color.b, 0f), Time.deltaTime * 2f);
            }
            if (m_text.color.a < 0.1)
            {
                Poolable.TryPool(gameObject);
            }
        }
        else
        {
            // An inactive target ends the effect at once, with no fade.
            Poolable.TryPool(gameObject);
        }
    }
}
