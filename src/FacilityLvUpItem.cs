/*
 * Drives one upgrade row of a facility panel. Init or Refresh loads the facility id, a row index
 * (0, 1 or 2, each tied to its own level field and cost formula) and the lock state, and Update
 * then decides every frame whether the buy button shows, whether it is enabled and which label it
 * carries. A press runs one LvUp through OnClick, while holding sets _isButtonDown so
 * ButtonLongClick repeats LvUp at shrinking intervals and sends the "LvUpFacility_" event only
 * after release. A locked row instead spends the parsed _newCost on unlocking the facility. Costs
 * are BigInteger values recomputed from Global after each purchase, while _level is tracked
 * locally.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;
using Doozy.Engine.UI;
using Doozy.Engine;
using PassengerTransportTycoon;
using Doozy.Engine.Nody;
using UnityEngine.Events;
using System.Numerics;

public class FacilityLvUpItem : MonoBehaviour
{
    public Image iconImage;
    public Image iconImage2;
    public Text titleText;
    public Text lockDesc;
    public Text desText;
    public UIButton button;
    public GameObject MaxLvText;

    public Image bgImg;
    public Image btnImg;
    public Image coinImg;
    public Material clearMaterial;

    /// <summary>
    /// Price of the next level for this row; LvUp and Update treat zero or less as not purchasable.
    /// </summary>
    private BigInteger _cost;
    private int _id;
    private int _idx;
    /// <summary>
    /// True while the facility itself still has to be bought; OnClick then unlocks instead of
    /// levelling, and the pointer handlers ignore presses.
    /// </summary>
    private bool _isLock;
    private int _level;
    /// <summary>
    /// Unlock price as a decimal string, parsed with BigInteger.Parse on every Update and every
    /// click while _isLock holds, so Refresh must supply a numeric value first.
    /// </summary>
    private string _newCost;
    /// <summary>
    /// When set, the row shows lockDesc, gives its images clearMaterial and keeps the button
    /// disabled whatever the money.
    /// </summary>
    private bool _upLevelIsLock;

    private bool _isButtonDown;
    /// <summary>
    /// Time held since the last repeat, compared against _flagTime.
    /// </summary>
    private float _timer;
    [Tooltip("长按的升级速度")]
    public float longClickInterval = 0.005f;
    private float _timerEffect;
    /// <summary>
    /// Current wait between repeated level-ups while the button is held; it starts at 0.5 s and
    /// OnPointerUp resets it to that.
    /// </summary>
    private float _flagTime;
    /// <summary>
    /// Once _flagTime falls to this value, star effects switch to their own fixed 0.1 s timer
    /// instead of firing with each level-up.
    /// </summary>
    private float _flagTimeEffect = 0.1f;
    private bool switchToEffectTime = false;
    private AnimationClip clipDianJi;
    /// <summary>
    /// Set by each successful LvUp so that a single "LvUpFacility_" event goes out after release,
    /// rather than one per level during a hold.
    /// </summary>
    private bool _isUpdateGO = false;

    private bool canRemove;
    private LvUpFacilityChildView lvUpFacilityChildView;
    private UIView mUIView;
    private GameObject dianjiObj;

    void Start()
    {
       
        button.OnClick.OnTrigger.Event.AddListener(() =>
        {
            this.OnClick();
        });
        button.OnPointerDown.OnTrigger.Event.AddListener(() =>
        {
            this.OnPointerDown();
        });

        button.OnPointerUp.OnTrigger.Event.AddListener(() =>
        {
            this.OnPointerUp();
        });
        _isButtonDown = false;
        _timer = 0;
        _flagTime = 0.5f;
        
        mUIView = GetComponent<UIView>();
        // The grandparent must carry LvUpFacilityChildView, because LvUp_UIStarEffect calls into
        // it without a null check.
        lvUpFacilityChildView = transform.parent.parent.GetComponent<LvUpFacilityChildView>();
    }

    void Update()
    {
        // Hidden rows skip all per-frame work, including the long-press timer.
        if (mUIView && mUIView.IsHidden)
        {
            return;
        }
       
        // Row 1 caps at Config.Facility_SM_Max_Level2 for facility id 3 and at
        // Config.Facility_Max_Level2 for every other id; at the cap the button is hidden and
        // MaxLvText is shown.
        if (_id == 3)
        {
            if (_idx == 1)
            {
                if (_level >= Config.Facility_SM_Max_Level2)
                {
                    button.DisableButton();
                    button.gameObject.SetActive(false);
                    MaxLvText.SetActive(true);
                }
                else
                {
                    button.EnableButton();
                    button.gameObject.SetActive(true);
                    MaxLvText.SetActive(false);
                }
            }

        }
        else {
            if (_idx == 1)
            {
                if (_level >= Config.Facility_Max_Level2)
                {
                    button.DisableButton();
                    button.gameObject.SetActive(false);
                    MaxLvText.SetActive(true);
                }
                else
                {
                    button.EnableButton();
                    button.gameObject.SetActive(true);
                    MaxLvText.SetActive(false);
                }
            }
        }

        // Row 2 uses Config.Facility_Max_Level3 for all ids.
        if (_idx == 2)
        {
            if (_level >= Config.Facility_Max_Level3)
            {
                button.DisableButton();
                button.gameObject.SetActive(false);
                MaxLvText.SetActive(true);
            }
            else
            {
                button.EnableButton();
                button.gameObject.SetActive(true);
                MaxLvText.SetActive(false);
            }
        }

        if (_idx == 0)
        {
            // Row 0 has no numeric cap here; it ends when the facility's current child entry
            // reports a maxLv of -1.
            if (GameDataManager.instance.GetFacilityCurrentChildIdById(_id).maxLv == -1)
            {
                button.DisableButton();
                button.gameObject.SetActive(false);
                MaxLvText.SetActive(true);
            }
            else
            {
                button.EnableButton();
                button.gameObject.SetActive(true);
                MaxLvText.SetActive(false);
            }
            if (_upLevelIsLock)
            {
                button.DisableButton();
            }
        }
        // Label and enabled state follow three cases. An up-level lock always disables the button.
        // A facility lock enables it only when money is at least the unlock price. Otherwise money
        // must strictly exceed a positive _cost, so money 500 against _cost 500 leaves the button
        // disabled.
        if (_upLevelIsLock)
        {
            button.DisableButton();
            button.GetComponentInChildren<Text>().text = TextManager.instance.getString("text_1291");
        }
        else if (_isLock)
        {
            if (GameDataManager.instance.GetMoney() < BigInteger.Parse(_newCost))
            {
                button.DisableButton();
            }
            else {
                button.EnableButton();
            }
            button.GetComponentInChildren<Text>().text = TextManager.instance.getString("text_1291");
        }

        else {
            if (GameDataManager.instance.GetMoney() > _cost && _cost > 0)
            {
                button.EnableButton();
            }
            else {
                button.DisableButton();
            }
            button.GetComponentInChildren<Text>().text = TextManager.instance.getString("text_681");
        }

        ButtonLongClick();
    }

    /// <summary>
    /// Called from Update each frame. Each repeat moves the wait 20 percent of the way toward
    /// longClickInterval: 0.5, then 0.401, then 0.3218, and so on. With the default of 0.005, the
    /// wait first drops to 0.1 or below on the eighth repeat. Timing is per frame, so at most one
    /// level-up happens per frame.
    /// </summary>
    void ButtonLongClick()
    {
        if (_isButtonDown)
        {
            _timer += Time.deltaTime;
            if (_timer >= _flagTime)
            {
                _timer = 0;
                _flagTime = Mathf.Lerp(_flagTime, longClickInterval, 0.2f);
                LvUp();
                // Above the threshold, each level-up gets its own star effect; below it, level-ups
                // keep the faster pace while the effect timer below spaces out the stars.
                if (_flagTime <= _flagTimeEffect)
                {
                    switchToEffectTime = true;
                }
                else
                {
                    LvUp_UIStarEffect(false);
                }
            }


            if (switchToEffectTime)
            {
                _timerEffect += Time.deltaTime;
                if (_timerEffect >= _flagTimeEffect)
                {
                    _timerEffect = 0;
                    LvUp_UIStarEffect(false);
                }
            }

        }
        else if (_isUpdateGO) {
            _isUpdateGO = false;
            GameEventMessage.SendEvent("LvUpFacility_" + _id);

        }
    }

    internal void OnShow(float delayTime = 0)
    {

        // The delay lets the caller stagger rows as they slide in.
        GetComponent<UIView>().ShowBehavior.Animation.Move.StartDelay = delayTime;
        GetComponent<UIView>().Show(false);


        // While the guide runs, row 0 of facility id 1 registers its button under key 12 so the
        // guide finger can point at it, replacing any earlier entry.
        if ( Global.isGuideRuning(true) && _id == 1 && _idx == 0)
        {
            if (!GuideManager.instance.FingerGoDic.ContainsKey(12))
            {
                GuideManager.instance.FingerGoDic.Add(12, button.gameObject);
            }
            else {
                GuideManager.instance.FingerGoDic[12] = button.gameObject;
            }
           
        }

    }


    /// <summary>
    /// First-time setup: reads the row's level and cost, picks the icon by whether the id is a
    /// station, and fills the title and description from config arrays indexed by row. It then
    /// instantly hides the view under a unique name so that OnShow can animate it in.
    /// </summary>
    public void Init(int id, int index)
    {
        _id = id;
        _idx = index;

        FacilityDomain facilityDomain = GameDataManager.instance.GetFacilityById(_id);
        if (_idx == 0)
        {
            _level = facilityDomain.level_1;
            _cost = Global.FacilityLvUpCost(id);
            button.SetLabelText(Global.serializeNumber(_cost));
        }
        else if (_idx == 1)
        {
            _level = facilityDomain.level_2;
            _cost = Global.FacilitySeatUpCost(id);
            button.SetLabelText(Global.serializeNumber(_cost));
        }
        else if (_idx == 2)
        {
            _level = facilityDomain.level_3;
            _cost = Global.FacilityQueueUpCost(id);
            button.SetLabelText(Global.serializeNumber(_cost));
        }

        if (Global.isStation(id))
        {
            iconImage.gameObject.SetActive(true);
            iconImage2.gameObject.SetActive(false);
        }
        else {
            iconImage.gameObject.SetActive(false);
            iconImage2.gameObject.SetActive(true);
        }

        titleText.text = GameConfigManager.instance.GetFacilityById(id).lvUpName[_idx];
        desText.text = GameConfigManager.instance.GetFacilityById(id).lvUpDes[_idx];

        // The view name combines id and row, so facility 5, row 2 gives "facility_child_item_5_2".
        GetComponent<UIView>().ViewName = "facility_child_item_" + id + "_" + _idx;
        GetComponent<UIView>().InstantHide();
    }


    /// <summary>
    /// Re-reads state like Init, but also stores the lock flags and unlock price. While the
    /// facility is locked, the label shows the unlock price instead of the level cost. Unlike Init,
    /// it does not hide the view.
    /// </summary>
    public void Refresh(int id, int index, bool isLock, string newCost, bool upLevelIsLock)
    {
        _id = id;
        _idx = index;

        _isLock = isLock;
        _newCost = newCost;
        _upLevelIsLock = upLevelIsLock;
        FacilityDomain facilityDomain = GameDataManager.instance.GetFacilityById(_id);

        // Each image gets clearMaterial only when both the image and the material are assigned;
        // the unlocked branch resets materials to null, which is the Image default.
        if (upLevelIsLock)
        {
            lockDesc?.gameObject.SetActive(true);
            titleText?.gameObject.SetActive(false);
            desText?.gameObject.SetActive(false);
            if (bgImg != null && clearMaterial != null)
            {
                bgImg.material = clearMaterial;
            }

            if (btnImg != null && clearMaterial != null)
            {
                btnImg.material = clearMaterial;
            }

            if (coinImg != null && clearMaterial != null)
            {
                coinImg.material = clearMaterial;
            }
            if (iconImage2 != null && clearMaterial != null)
            {
                iconImage2.material = clearMaterial;
            }
            if (iconImage != null && clearMaterial != null)
            {
                iconImage.material = clearMaterial;
            }

        }
        else
        {
            lockDesc?.gameObject.SetActive(false);
            titleText?.gameObject.SetActive(true);
            desText?.gameObject.SetActive(true);
            if (bgImg != null)
            {
                bgImg.material = null;
            }
            if (btnImg != null)
            {
                btnImg.material = null;
            }
            if (coinImg != null)
            {
                coinImg.material = null;
            }
            if (iconImage2 != null)
            {
                iconImage2.material = null;
            }
            if (iconImage != null)
            {
                iconImage.material = null;
            }
        }


        if (_idx == 0)
        {
            _level = facilityDomain.level_1;
            _cost = Global.FacilityLvUpCost(id);
            if (isLock)
            {
                button.SetLabelText(Global.serializeNumber(_newCost));
            }
            else {
                button.SetLabelText(Global.serializeNumber(_cost));
            }
        }
        else if (_idx == 1)
        {
            _level = facilityDomain.level_2;
            _cost = Global.FacilitySeatUpCost(id);
            if (isLock)
            {
                button.SetLabelText(Global.serializeNumber(_newCost));
            }
            else {
                button.SetLabelText(Global.serializeNumber(_cost));
            }
        }
        else if (_idx == 2)
        {
            _level = facilityDomain.level_3;
            _cost = Global.FacilityQueueUpCost(id);
            if (isLock)
            {
                button.SetLabelText(Global.serializeNumber(_newCost));
            }
            else {
                button.SetLabelText(Global.serializeNumber(_cost));
            }
        }

        if (Global.isStation(id))
        {
            iconImage.gameObject.SetActive(true);
            iconImage2.gameObject.SetActive(false);
        }
        else {
            iconImage.gameObject.SetActive(false);
            iconImage2.gameObject.SetActive(true);
        }

        titleText.text = GameConfigManager.instance.GetFacilityById(id).lvUpName[_idx];
        desText.text = GameConfigManager.instance.GetFacilityById(id).lvUpDes[_idx];
    }

    /// <summary>
    /// Buys one level. At any cap it stops a hold through OnPointerUp. Otherwise it charges _cost
    /// and asks GameDataManager to raise the row's level. The level-up sound plays only when that
    /// changes the facility's current child id, and the tap sound plays every time. The new cost is
    /// read from Global after the data change, so it reflects the raised level. When money does not
    /// strictly exceed _cost, the hold is stopped.
    /// </summary>
    void LvUp()
    {


        if (_id == 3)
        {
            if (_idx == 1 && _level >= Config.Facility_SM_Max_Level2)
            {
                OnPointerUp();
                return;
            }
        }
        else {
            if (_idx == 1 && _level >= Config.Facility_Max_Level2)
            {
                OnPointerUp();
                return;
            }
        }
        if (_idx == 2 && _level >= Config.Facility_Max_Level3)
        {
            OnPointerUp();
            return;
        }
        if (_idx == 0 && GameDataManager.instance.GetFacilityCurrentChildIdById(_id).maxLv == -1)
        {
            OnPointerUp();
            return;
        }
        if (GameDataManager.instance.GetMoney() > _cost && _cost > 0)
        {
            //更新数据
            GameDataManager.instance.AddMoney(-_cost);
            int last_First_Level_ID = GameDataManager.instance.GetFacilityCurrentChildIdById(_id).id;
            GameDataManager.instance.LvUpFacilityById(_id, _idx);
            int now_First_Level_ID = GameDataManager.instance.GetFacilityCurrentChildIdById(_id).id;
            if (last_First_Level_ID != now_First_Level_ID)
            {
                AudioManager.Instance.PlayAudio(AudioName.LvUp);
            }
            AudioManager.Instance.PlayAudio(AudioName.Tap);

            // Kept locally so that the cap checks in Update and the next LvUp see the raised level
            // without re-reading the domain.
            _level++;
            _isUpdateGO = true;
            //更新cost
            if (_idx == 0)
            {
                _cost = Global.FacilityLvUpCost(_id);
                button.SetLabelText(Global.serializeNumber(_cost));
            }
            else if (_idx == 1)
            {
                _cost = Global.FacilitySeatUpCost(_id);
                button.SetLabelText(Global.serializeNumber(_cost));
            }
            else if (_idx == 2)
            {
                _cost = Global.FacilityQueueUpCost(_id);
                button.SetLabelText(Global.serializeNumber(_cost));
            }

        }
        else {
            OnPointerUp();
        }
    }

    /// <summary>
    /// Repeats LvUp's cap and money checks so that no effect plays once buying stops. After a
    /// successful LvUp these checks use the new level and cost, so money that covered only one
    /// level shows no effect. Moving the row to last sibling draws it above the others, and then
    /// the parent view flashes the stat that matches the row.
    /// </summary>
    void LvUp_UIStarEffect(bool isDanji = true)
    {
        if (_id == 3)
        {
            if (_idx == 1 && _level >= Config.Facility_SM_Max_Level2)
            {
                return;
            }
        }
        else {
            if (_idx == 1 && _level >= Config.Facility_Max_Level2)
            {
                return;
            }
        }

        if (_idx == 2 && _level >= Config.Facility_Max_Level3)
        {
            return;
        }
        if (_idx == 0 && GameDataManager.instance.GetFacilityCurrentChildIdById(_id).maxLv == -1)
        {
            return;
        }

        if (GameDataManager.instance.GetMoney() > _cost && _cost > 0)
        {
            transform.SetAsLastSibling();
            EffectsManager.instance.ShowUIStarEffect(button.RectTransform, isDanji);
            if (_idx == 0)
            {
                lvUpFacilityChildView.ShowPriceEffect();
            }
            else if (_idx == 1)
            {
                lvUpFacilityChildView.ShowSeatEffect();
            }
            else if (_idx == 2)
            {
                lvUpFacilityChildView.ShowIntervalEffect();
            }
        }
    }

    void SetIsButtonDownDelay()
    {
        _isButtonDown = true;
    }

    /// <summary>
    /// Presses on a locked row are ignored, so holding never levels a row that must first be
    /// unlocked.
    /// </summary>
    public void OnPointerDown()
    {
        if (_upLevelIsLock || _isLock)
        {
            return;
        }
        Debug.Log(name + " OnPointerDown");
        _isButtonDown = true;
    }

    /// <summary>
    /// Resetting here restores the 0.5 s first delay for the next hold; a locked row returns early
    /// and leaves the timers unchanged.
    /// </summary>
    public void OnPointerUp()
    {
        if (_upLevelIsLock || _isLock)
        {
            return;
        }
        Debug.Log(name + " OnPointerUp");
        _isButtonDown = false;
        _timer = 0;
        _flagTime = 0.5f;
        switchToEffectTime = false;

    }

    public void OnClick()
    {
        Debug.Log(name + " OnClick");
        if (_isLock)
        {
            // Unlocking needs money at least equal to the price, unlike levelling, which needs
            // strictly more.
            if (GameDataManager.instance.GetMoney() >= BigInteger.Parse(_newCost))
            {

                GameDataManager.instance.AddMoney(-BigInteger.Parse(_newCost));


                //更新数据
                GameDataManager.instance.UnlockFacilityById(_id);
                GameEventMessage.SendEvent("LvUpFacility_" + _id);

                // After paying, the flow returns to the graph's main menu node, sends the guide
                // camera message and counts the upgrade task before this row hides itself.
                GraphController.Get("TransportGraphController").GoToNodeByName("MainMenu");
                Message.Send<GuideManager.CustomMessage>(new GuideManager.CustomMessage(CameraState.Run, _id, 1));
                //更新任务
                GameDataManager.instance.UpdateNewTaskValue((int)TaskType.FacilityUpgrade, _id);
                GetComponent<UIView>().Hide(false);
            }

        }
        else
        {
            // A single click buys one level and always requests the click-style star effect.
            LvUp();
            LvUp_UIStarEffect(true);
        }
    }

    internal void OnHide()
    {
        UIView uiView = GetComponent<UIView>();
        // Hide is requested only while the object is active.
        if (uiView != null && uiView.gameObject.activeSelf)
        {
            uiView.Hide(false);
        }
    }
}
