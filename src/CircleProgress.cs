/*
 * Keeps a small progress indicator over a world object by projecting a point above that object
 * into a canvas each frame. SetProgressData binds the object and the canvas, and keeps the
 * background hidden until OnProgressChanged receives a nonzero fill. Each change restarts an idle
 * timer, and after 15 seconds without a change Update sets the fill to 0. While the object is out
 * of view, both images are disabled and repositioning stops.
 */
using Core.Utilities;
using Doozy.Engine.Progress;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Progressor))]
public class CircleProgress : MonoBehaviour
{
    private Progressor progressor;

    /// <summary>
    /// The component is fetched on first use, so this works even when called before Awake has run.
    /// </summary>
    private Progressor Progressor
    {
        get
        {
            if (progressor == null)
            {
                progressor = GetComponent<Progressor>();
            }

            return progressor;
        }
    }
    
    public RectTransform targetCanvas;
    public RectTransform progress;
    public Transform objectToFollow;
    private Vector2 positionCorrection = new Vector2(0, 100);
    public GameObject progressBg;
    public GameObject progressTarget;
    private float showTime = 15;
    private Image bgImg;
    
    private Image BGImg
    {
        get
        {
            if (bgImg == null)
            {
                bgImg = progressBg.GetComponent<Image>();
            }

            return bgImg;
        }
    }
    
    private Image targetImg;
    
    private Image TargetImg
    {
        get
        {
            if (targetImg == null)
            {
                targetImg = progressTarget.GetComponent<Image>();
            }

            return targetImg;
        }
    }

    private Camera mainCamera;
    private RectTransform myRectTransform;

    void Awake()
    {
        mainCamera = Camera.main;
        myRectTransform = GetComponent<RectTransform>();
    }



    public void SetProgressData(Transform targetTransform,RectTransform progressPanel)
    {
        this.targetCanvas = progressPanel;
        this.progress = GetComponent<RectTransform>();
        this.objectToFollow = targetTransform;
        RepositionProgress();
        progress.gameObject.SetActive(true);
        progressBg.SetActive(false);
    }

    public void OnProgressChanged(float progressFill)
    {
        if (progressFill == 0)
        {
            progressBg.SetActive(false);
        } 
        else
        {
            progressBg.SetActive(true);
        }
        Progressor.SetProgress(progressFill);
        addShowTime = 0;
    }

    private float addShowTime = 0;
    void Update()
    {
        addShowTime += Time.deltaTime;
        // OnProgressChanged(0) also resets the timer, so while idle this fires again every 15
        // seconds rather than every frame.
        if (addShowTime > showTime)
        {
            OnProgressChanged(0f);
        }
        if (!EffectsManager.instance.IsInView(objectToFollow.position))
        {
            BGImg.enabled = false;
            TargetImg.enabled = false;
            return;
        }

        BGImg.enabled = true;
        TargetImg.enabled = true;
        
        RepositionProgress();
    }

    void RepositionProgress()
    {
        // Lifts the point 2.8 units above the object, converts it to viewport space (0 to 1 across
        // the screen) and shifts it so the canvas centre becomes the origin. On a 1080 by 1920
        // canvas, viewport (0.5, 0.75) becomes (0, 480).
        var ViewportPosition = mainCamera.WorldToViewportPoint(new Vector3(objectToFollow.position.x,objectToFollow.position.y + 2.8f,objectToFollow.position.z));
        
        var screenPosition = new Vector2(
            ((ViewportPosition.x * targetCanvas.sizeDelta.x) - (targetCanvas.sizeDelta.x * 0.5f)),
            ((ViewportPosition.y * targetCanvas.sizeDelta.y) - (targetCanvas.sizeDelta.y * 0.5f)));
        
        progress.anchoredPosition = screenPosition;
        myRectTransform.localScale = Vector3.one * 0.5f;
    }
}
