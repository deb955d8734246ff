/*
 * Displays one building slot in the level-up list and lets the player buy levels with money by
 * click or by holding the button. `Init` loads the slot's level, upgrade cost and queue count, and
 * picks an icon tier from the level. `Update` gates the button, runs the accelerating
 * hold-to-upgrade timer, and keeps the queue bar in sync. Each purchase goes through `LvUp`, which
 * charges money, raises the level and re-reads level and cost. Queue changes arrive both as
 * `QueueEvent`s and by polling `GameManager.buildQueueDic` each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.Progress;
using Doozy.Engine;
using Doozy.Engine.UI;
using Core.Utilities;
using System.Numerics;
using PassengerTransportTycoon;

public class LvUpBuildItem : MonoBehaviour, EventListener<QueueEvent>
{
    public Text lvText;
    public Text idText;
    public Image iconImage;
    public Text titleText;
    public Text desText;
    public UIButton lvUpBtn;
    public Text serviceText;
    public Progressor rankPro;
    public GameObject MaxLvText;

    int _parentId;
    int _idx;
    int _level;
    /// <summary>
    /// Money needed for the next level, re-read after each level-up.
    /// </summary>
    BigInteger _lvUpCost;
    /// <summary>
    /// People currently queued at this slot, shown on `rankPro`.
    /// </summary>
    int _queueNum;

    //长按升级的时候处理
    bool _isButtonDown;
    float _timer;

    /// <summary>
    /// While a fast hold is running, star effects fire on this timer every `_flagTimeEffect`
    /// seconds instead of on every level-up.
    /// </summary>
    float _timerEffect;
    float _flagTimeEffect = 0.1f;
    //长按间隔
    float _flagTime;

    /// <summary>
    /// Set once the repeat interval drops to `_flagTimeEffect` or below.
    /// </summary>
    bool switchToEffectTime;

    //是否是本次点击升级的卡片，解决occultView的问题
    bool _isUpdateGO;

    bool canRemove;

    /// <summary>
    /// Icon tier last shown. Because it starts at -1, the first `Init` on a non-2 building always
    /// plays the change effect.
    /// </summary>
    private int prevImgIdx = -1;
	private LvUpBuildingView lvUpBuildingView;

    // Start is called before the first frame update
    void Start()
    {
        _isButtonDown = false;
        _timer = 0;
        _flagTime = 0.5f;
		// The view is looked up five parents above this item, so the item only works inside that
		// hierarchy.
		lvUpBuildingView = this.transform.parent.parent.parent.parent.parent.GetComponent<LvUpBuildingView>();
    }

    public void Init(int parentId,int idx)
    {
        _parentId = parentId;
        _idx = idx;
        _level = GameDataManager.instance.GetBuildingLvById(_parentId, _idx);
        _lvUpCost = Global.BuildingLvUpCost(_parentId, _idx);
        _queueNum = GameManager.instance.buildQueueDic[_parentId][_idx];

        // One icon tier per 10 levels, with level 100 folded into tier 9. Level 57 uses tier 5;
        // levels 90 through 100 use tier 9.
        int iconIdx = _level / 10;
        if (iconIdx == 10) iconIdx = 9;



        // Building 2 always uses icon 0, so it never gets tier changes or their effect.
        if (_parentId != 2)
        {
            if (prevImgIdx != iconIdx)
            {
                prevImgIdx = iconIdx;
                ShowIconChangeEffect();
            }

            iconImage.sprite = Resources.Load<Sprite>("Sprites/BuildIcon/" + _parentId + "/" + iconIdx);
        }
        else
        {
            iconImage.sprite = Resources.Load<Sprite>("Sprites/BuildIcon/" + _parentId + "/0");
        }
        updateUI();
    }

    void updateUI()
    {
        BuildData data = GameConfigManager.instance.GetBuildData(_parentId);
        titleText.text = data.childName;
        desText.text = GameConfigManager.instance.GetBuildData(_parentId).childDes;
        idText.text = (_idx + 1).ToString();
        lvText.text = _level.ToString();
        lvUpBtn.SetLabelText(Global.serializeNumber(_lvUpCost));
        serviceText.text = Global.BuildingServiceSpeed(_level).ToString() + TextManager.instance.getString("text_665");
        //洗浴最后一个建筑，只能同时服务1个人
        if (_parentId == 4)
        {
            rankPro.SetMax(1);
        }
        else
        {
            // Bar capacity follows the level, except building 4, which is capped at 1.
            rankPro.SetMax(Global.BuildingQueueNum(_level));
        }
        rankPro.SetValue(_queueNum);
    }

    void ShowIconChangeEffect()
    {
        EffectsManager.instance.ShowIconLvUpEffect_small(iconImage.rectTransform);
    }

    // Update is called once per frame
    void Update()
    {
        // Does no per-frame work while the first "LvUp Building" view of "Transport" is hidden.
        if (UIView.GetViews("Transport", "LvUp Building")[0].IsHidden == true)
            return;

        if (GameDataManager.instance.GetMoney() < _lvUpCost)
        {
            lvUpBtn.DisableButton();
        }
        else
        {
            lvUpBtn.EnableButton();
        }

        // The `activeSelf` checks make the button/label swap happen only when the max-level state
        // changes, not every frame.
        if (_level >= Config.Building_Max_Level && MaxLvText.activeSelf == false)
        {
            lvUpBtn.DisableButton();
            lvUpBtn.gameObject.SetActive(false);
            MaxLvText.SetActive(true);
        }
        else if(_level < Config.Building_Max_Level && MaxLvText.activeSelf == true)
        {
            lvUpBtn.gameObject.SetActive(true);
            MaxLvText.SetActive(false);
        }

		if (_isButtonDown)
        {
            _timer += Time.deltaTime;
            // Each repeat moves the interval 20% of the way toward 0.005s: 0.5, 0.401, 0.322 and
            // so on. The 8th auto level-up brings it to about 0.088, at or below 0.1, and from
            // then on stars are throttled by `_timerEffect`.
            if (_timer >= _flagTime)
            {
                _timer = 0;
                _flagTime = Mathf.Lerp(_flagTime, 0.005f, 0.2f);
                LvUp();
                if(_flagTime <= _flagTimeEffect)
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
                if(_timerEffect >= _flagTimeEffect)
                {
                    _timerEffect = 0;
                    LvUp_UIStarEffect(false);
                }
            }
			
        }
        else
        {
            // After the button is released, one `"LvUpBuilding_"` + parent id event is sent if any
            // level was bought since the last send.
            if (_isUpdateGO)
            {
                _isUpdateGO = false;
                GameEventMessage.SendEvent("LvUpBuilding_" + _parentId);
            }
        }

        // Polling catches queue changes that did not come through `OnEvent`.
        if (GameManager.instance.buildQueueDic[_parentId][_idx] != _queueNum)
        {
            _queueNum = GameManager.instance.buildQueueDic[_parentId][_idx];
            rankPro.SetValue(_queueNum);
        }
    }

    void LvUp()
    {

        // Reaching max level or running out of money ends the hold through `OnPointerUp`, so a
        // held button stops by itself.
        if (_level >= Config.Building_Max_Level)
        {
            OnPointerUp();
            return;
        }

        if (GameDataManager.instance.GetMoney() >= _lvUpCost)
        {
            GameDataManager.instance.AddMoney(-_lvUpCost, false, true);
            GameDataManager.instance.LvUpBuildingById(_parentId, _idx);
            _level = GameDataManager.instance.GetBuildingLvById(_parentId, _idx);
            _lvUpCost = Global.BuildingLvUpCost(_parentId, _idx);
           
            AudioManager.Instance.PlayAudio(AudioName.Tap);
            
            // Level and cost are re-read before the broadcast and redraw, so both show the new
            // level's values.
            GameEventMessage.SendEvent("Update Building UI");

            _isUpdateGO = true;
            updateUI();
        }
        else
        {
            OnPointerUp();
        }
    }

    void LvUp_UIStarEffect(bool isDanji = true)
    {
        if (_level >= Config.Building_Max_Level)
            return;
        // This runs after `LvUp`, so it compares against the next level's cost. Stars appear only
        // while money strictly exceeds that cost.
        if (GameDataManager.instance.GetMoney() > _lvUpCost)
        {
			EffectsManager.instance.ShowUIStarEffect_Build(lvUpBtn.RectTransform);
            lvUpBuildingView.ShowPropertyEffect();
        }
    }

    public void OnPointerDown()
    {
        canRemove = true;
        _isButtonDown = true;
    }

    /// <summary>
    /// Restores the starting 0.5s delay and clears effect throttling, so every new hold starts slow
    /// again.
    /// </summary>
    public void OnPointerUp()
    {
        _isButtonDown = false;
        _timer = 0;
        _flagTime = 0.5f;
        _flagTimeEffect = 0.1f;
        switchToEffectTime = false;
    }

    public void OnClick()
    {
        LvUp();
        LvUp_UIStarEffect(true);
    }

    /// <summary>
    /// Filters only by building id, so every slot of that building adjusts its count. The next
    /// `Update` poll then resets the count from `buildQueueDic`.
    /// </summary>
    public void OnEvent(QueueEvent _event)
    {
        if(_event.id != _parentId)
        {
            return;
        }

        switch (_event.EventType)
        {
            case QueueETypes.AddPerson:
                _queueNum++;
                rankPro.SetValue(_queueNum);
                break;
            case QueueETypes.SubPerson:
                _queueNum--;
                rankPro.SetValue(_queueNum);
                break;
            default:
                break;
        }       
    }

    /// <summary>
    /// Listening only while enabled means hidden items ignore queue events, and then resync through
    /// `Update`'s polling.
    /// </summary>
    protected virtual void OnEnable()
    {
        EventRegister.EventStartListening<QueueEvent>(this);
    }

    protected virtual void OnDisable()
    {
        EventRegister.EventStopListening<QueueEvent>(this);
    }
}
