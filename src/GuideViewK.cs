/*
 * Tutorial overlay that shows a dialog with localized text and a finger that glides toward a
 * target button. Callers set the flags, pass the target to FingerPointObj and call ShowGuidK.
 * Update then moves the finger while canMoveFinger is true. OnClick ends the scene-switch guide
 * and saves its flags when the buy or go step is active, and opens the scene panel when
 * canShowSceneChange is set.
 */
using Doozy.Engine.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GuideViewK: MonoBehaviour
{
    public static GuideViewK InstanceK;

    public GameObject Finger;
    public GameObject Dialog;

    public Image HeadImg;
    public Text NameText;
    public Text DesText;

    public Sprite[] HeadSps;

    /// <summary>
    /// canShowSceneChange makes the next click open the scene panel; canBuyBtn and canGotoBtn mark
    /// the final step that ends the guide.
    /// </summary>
    [HideInInspector]
    public bool canShowSceneChange;
    [HideInInspector]
    public bool canMoveFinger;
    [HideInInspector]
    public bool canBuyBtn;
    [HideInInspector]
    public bool canGotoBtn;
   
    Transform btnTarget;

    void Awake()
    {
        InstanceK = this;

        canShowSceneChange = false;
        canMoveFinger = false;
        canBuyBtn = false;
        canGotoBtn = false;
        HideGuidK();
    }

    public void OnClick()
    {
        if(canGotoBtn || canBuyBtn)
        {
            // Both LoadK's flag and the saved domain flags are cleared, so Canvas_BtnSceneUI's
            // Update condition no longer holds and the guide does not restart.
            LoadK.Instance.isGuidSceneNoOver1 = false;
            Core.Utilities.SingletonBase<Core.Utilities.GameDataManager>.instance.Domain.isGuidSceneNoOver1 = false;
            Core.Utilities.SingletonBase<Core.Utilities.GameDataManager>.instance.Domain.isGuidShowed = true;

            GetComponent<UIView>().Hide();
        }

        if (canShowSceneChange)
        {
            // Cleared before the call, so a second click does not reopen the panel.
            canShowSceneChange = false;
            Canvas_ChangeSceneUI2.InstanceK.ShowScenePanel();
        }
    }

    void Update()
    {
        if (canMoveFinger == true)
        {
            FingerMove();
        }
    }

    public void ShowGuidK(string idKey)
    {
        // The camera is assigned only when none is set yet.
        if (GetComponent<Canvas>().worldCamera == null)
        {
            GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        }
        string str = Core.Utilities.SingletonBase<Core.Utilities.TextManager>.instance.getString(idKey);
        // Always uses the first head sprite; the speaker name comes from its own fixed text key.
        HeadImg.sprite = HeadSps[0];
        NameText.text = Core.Utilities.SingletonBase<Core.Utilities.TextManager>.instance.getString("text_200007");
        DesText.text = str;

        GetComponent<UIView>().Show();
        Finger.transform.Find("Image").GetComponent<UIView>().Show();
        Dialog.GetComponent<UIView>().Show();
    }

    public void HideGuidK()
    {
        Finger.transform.Find("Image").GetComponent<UIView>().Hide();
        Dialog.GetComponent<UIView>().Hide();
        GetComponent<UIView>().Hide();
    }

    public void FingerPointObj(Transform target)
    {
        btnTarget = target;
    }

    void FingerMove()
    {
        if(btnTarget == null)
        {
            return;
        }

        // Both positions are compared in screen space through Camera.main.
        Vector3 fingerV = Camera.main.WorldToScreenPoint(Finger.transform.position);
        Vector3 TargetV = Camera.main.WorldToScreenPoint(btnTarget.position);

        // Within 10 pixels the finger snaps onto the target and stops moving until canMoveFinger
        // is set again.
        if (Vector3.Distance(fingerV, TargetV) < 10)
        {
            canMoveFinger = false;
            Finger.transform.position = Camera.main.ScreenToWorldPoint(TargetV);
        }
        else
        {
            // Covers deltaTime × 4 of the remaining distance each frame; at 60 fps that is about
            // 0.067, so the finger slows as it nears the target.
            Finger.transform.position = Camera.main.ScreenToWorldPoint(Vector3.Lerp(fingerV, TargetV, Time.deltaTime * 4));
        }
    }
}
