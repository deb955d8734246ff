/*
 * Drives the level-up panel for one facility. Init binds the panel to a facility id, fills in its
 * title, icon, stat rows and child items, and hides it at once. Refresh binds it to another member
 * of the same four-id group when a tab is chosen. Each visible frame, Update compares the
 * facility's three level fields with the last values it drew; when one differs, or the static
 * ForceUpdate flag is set, it redraws the name, the bonus, the progress bar, the icon and the
 * stats. showTab picks the group and tab labels for an id, and SwitchTab maps a tab index to that
 * group's member.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Utilities;
using PassengerTransportTycoon;
using Doozy.Engine.Progress;
using Doozy.Engine;
using Doozy.Engine.UI;

public class LvUpFacilityChildView : MonoBehaviour
{
    /// <summary>
    /// OnShow registers this button with the guide under key 13 while a guide is running and the
    /// facility id is 1.
    /// </summary>
    public GameObject closeBtn;

    public Text titleText;
    public Image iconImage;
    public Text nameText;
    public Text desText;
    public Text addText;
    /// <summary>
    /// The bar runs from the current child's minLv to its maxLv and shows level_1.
    /// </summary>
    public Progressor lvPro;
    public Text lockDesc;
    public Text minLvText;
    public Text maxLvText;
    public GameObject valueGo1;
    public GameObject valueGo2;
    public GameObject valueGo3;
    public GameObject valueGo4;
    /// <summary>
    /// Set inactive in Start. It is moved along the bar to the current progress point and played
    /// when level_1 rises.
    /// </summary>
    public ParticleSystem particle;
    /// <summary>
    /// Items are shown with staggered delays and receive the facility id and their own index.
    /// </summary>
    public FacilityLvUpItem[] lvUpItems;

    /// <summary>
    /// SetDefaultIcon gives the selected tab selectImg and every other tab defaultImg.
    /// </summary>
    public Image[] tabImgs;
    public Sprite defaultImg;
    public Sprite selectImg;

    /// <summary>
    /// Must hold no more than four entries, because each is filled by index from a four-name list.
    /// </summary>
    public Text[] tabTexts;
    int curTabIndex = 0;
    int curLockLevel = 0;

    private int _id;
    private float _timer;
    private FacilityDomain _data;
    /// <summary>
    /// Levels as they were at the last redraw; Update compares them with _data. They start at 0, so
    /// a facility whose levels are all 0 is not redrawn until a level changes or ForceUpdate is
    /// set. Init fills the view itself.
    /// </summary>
    private int _unUpdateLv1;
    private int _unUpdateLv2;
    private int _unUpdateLv3;
    /// <summary>
    /// Seconds since the last redraw. Once it reaches 0.5 while the particle plays, looping is
    /// turned off.
    /// </summary>
    private float _particleTimer;
    /// <summary>
    /// True after Start and Refresh, and cleared at the end of each Update that gets past its early
    /// returns. This keeps the particle from playing on the first redraw after binding.
    /// </summary>
    private bool _isFirstUpdate;

    /// <summary>
    /// Each group's index matches the tab index, and its first id is the base id that ResetId
    /// returns for icons and the info popup.
    /// </summary>
    List<int> planeIds = new List<int>{ 13, 21, 22, 23 };

    List<int> trainIds = new List<int>{ 4, 24, 25, 26 };

    List<int> busIds = new List<int>{ 1, 27, 28, 29 };

    List<int> shipIds = new List<int>{ 17, 30, 31, 32 };

    /// <summary>
    /// Tab labels for the plane and train groups; the bus and ship groups have their own lists.
    /// Each list has four entries, one per group member.
    /// </summary>
    List<string> trafficNames = new List<string>()
    {
        "轨道一",
        "轨道二",
        "轨道三",
        "轨道四",
    };

    List<string> busNames = new List<string>()
    {
        "站台一",
        "站台二",
        "站台三",
        "站台四",
    };

    List<string> shipNames = new List<string>()
    {
        "码头一",
        "码头二",
        "码头三",
        "码头四",
    };

    UIView myUIView;
    RectTransform priceImgTransform;
    RectTransform seatImgTransform;
    RectTransform queueImgTransform;
    RectTransform intervalImgTransform;

    List<string> curTabTexts;

    /// <summary>
    /// The child and facility ids whose icon is currently shown, so the icon-change effect plays
    /// only when the child really changes.
    /// </summary>
    int prevChildID;
    int prevViewID;

    /// <summary>
    /// Static, so any code can ask for a redraw. The first visible instance whose Update runs with
    /// data clears it, so only that instance sees the request.
    /// </summary>
    public static bool ForceUpdate;

    void Start()
    {
        particle.gameObject.SetActive(false);
        _isFirstUpdate = true;
        // Update uses this cached view with no null check, so Start must have run before it.
        myUIView = GetComponent<UIView>();
        priceImgTransform = valueGo1.transform.Find("Image").GetComponent<RectTransform>();
        seatImgTransform = valueGo2.transform.Find("Image").GetComponent<RectTransform>();
        queueImgTransform = valueGo3.transform.Find("Image").GetComponent<RectTransform>();
        // Each value row needs a child named "Image"; these are the targets for the circle
        // effects.
        intervalImgTransform = valueGo4.transform.Find("Image").GetComponent<RectTransform>();
    }

    void Update()
    {
        // A hidden view does no work at all, including the particle loop countdown.
        if (myUIView.IsHidden == true)
        {
            return;
        }

        if (_data == null)
        {
            return;
        }

        // Redraw only when a level has moved since the last redraw, or when a redraw is forced.
        if (_data.level_1 != _unUpdateLv1 || _data.level_2 != _unUpdateLv2 || _data.level_3 != _unUpdateLv3 || ForceUpdate)
        {
            ForceUpdate = false;
            // The current child supplies the name, description and level range. The next child (n)
            // supplies the bonus shown.
            FacilityChild c = GameDataManager.instance.GetFacilityCurrentChildIdById(_id);
            nameText.text = c.name;
            desText.text = c.des;
            FacilityChild n = GameDataManager.instance.GetFacilityNextChildIdById(_id);
            // The bonus is shown as a percentage: an add of 0.25 reads "+25%". An add of 0 hides
            // the whole bonus row.
            if(n.add != 0)
            {
                addText.transform.parent.gameObject.SetActive(true);
                addText.text = "+" + n.add *100 + "%";
            }
            else
            {
                addText.transform.parent.gameObject.SetActive(false);
            }
            lvPro.SetMin(c.minLv);
            // maxLv -1 marks the last child: the bar's min and max both become minLv, the max
            // label shows a fixed text instead of a level, and the particle is hidden.
            if (c.maxLv == -1)
            {
                lvPro.SetMax(c.minLv);
                lvPro.SetValue(_data.level_1);
                minLvText.text = SingletonBase<TextManager>.instance.getString("text_702") + _data.level_1;
                maxLvText.text = SingletonBase<TextManager>.instance.getString("text_703");
                particle.gameObject.SetActive(false);
            }
            else
            {

                lvPro.SetMax(c.maxLv);
                lvPro.SetValue(_data.level_1);
                minLvText.text = SingletonBase<TextManager>.instance.getString("text_702") + _data.level_1;
                maxLvText.text = SingletonBase<TextManager>.instance.getString("text_702") + c.maxLv;

                // Called after the new value is set and before GetProgress is read for the
                // particle position.
                lvPro.UpdateProgress();

                // The particle's x is the progress fraction times its parent's width; y is kept.
                // For example, progress 0.5 in a 400-wide parent puts it at x 200.
                particle.GetComponent<RectTransform>().anchoredPosition = new Vector2(lvPro.GetProgress(TargetProgress.Progress) * particle.transform.parent.GetComponent<RectTransform>().rect.width, particle.GetComponent<RectTransform>().anchoredPosition.y);

                // Plays only when level_1 itself changed and this is not the first redraw after
                // binding, so opening the view or switching tabs plays nothing.
                if (_isFirstUpdate == false && _data.level_1 != _unUpdateLv1)
                {
                    particle.gameObject.SetActive(true);
                    if (particle.isPlaying == false && !_isFirstUpdate)
                    {
                        var main = particle.main;
                        main.loop = true;

                        // If the view is animating out, the particle is deactivated instead of
                        // started.
                        if (myUIView.IsHiding)
                        {
                            particle.gameObject.SetActive(false);
                        }
                        else
                        {
                            particle.Play();
                        }

                    }
                }
            }

            // In scene 2 icons come from the FacilityChildren2 folder under the group's base id,
            // falling back to FacilityChildren. Other scenes load from FacilityChildren under the
            // facility's own id. In either case the icon changes only when the child id differs
            // from the one shown.
            if(GameConfigNew.CurSceneIndex == 2)
            {
                if(prevViewID == _id &&  prevChildID != c.id)
                {
                    ShowIconChangeEffect();
                    Sprite s = null;
                    s = Resources.Load<Sprite>("Sprites/FacilityChildren2/child_" + ResetId(_id) + "/" + c.id);
                    if (!s)
                    {
                        s = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + ResetId(_id) + "/" + c.id);
                    }
                    iconImage.sprite = s;
                    prevChildID = c.id;
                }

            }else if(prevChildID != c.id)
            {
                ShowIconChangeEffect();
                iconImage.sprite = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + _id + "/" + c.id);
                prevChildID = c.id;
            }

            // The "num" children are looked up again on every redraw.
            Text priceText = valueGo1.transform.Find("num").GetComponent<Text>();
            Text seatText = valueGo2.transform.Find("num").GetComponent<Text>();
            Text queueText = valueGo3.transform.Find("num").GetComponent<Text>();
            Text intervalText = valueGo4.transform.Find("num").GetComponent<Text>();

            priceText.text = Global.serializeNumber(Global.FacilityPrice(_id));
            seatText.text = Global.FacilitySeat(_id).ToString();
            queueText.text = Global.FacilityQueueNum(_id).ToString();
            intervalText.text = Global.FacilityInterval(_id) + "S";

            // Facility 15 gets the same suffix on its seat value that Init adds.
            if (_id == 15)
            {
                seatText.text += SingletonBase<TextManager>.instance.getString("text_665");
            }

            // Record the drawn levels so later frames skip the redraw until a level moves again.
            _unUpdateLv1 = _data.level_1;
            _unUpdateLv2 = _data.level_2;
            _unUpdateLv3 = _data.level_3;

            // Each redraw restarts the countdown, so level changes less than 0.5 s apart keep the
            // particle looping.
            _particleTimer = 0;
        }
        else
        {
            // With no change for 0.5 s while the particle plays, looping is turned off so the
            // effect ends after its current cycle.
            _particleTimer += Time.deltaTime;
            if (particle.isPlaying == true)
            {
                if (_particleTimer >= 0.5f)
                {
                    _particleTimer = 0;
                    var main = particle.main;
                    main.loop = false;

                }
            }
        }
        _isFirstUpdate = false;
    }

    /// <summary>
    /// Maps any member of a group to that group's first id, e.g. 22 becomes 13 and 30 becomes 17.
    /// An id in no group is returned unchanged.
    /// </summary>
    private int ResetId(int id)
    {
        int firstId = id;
        if (planeIds.Contains(id))
        {
            firstId = planeIds[0];
        }
        else if (busIds.Contains(id))
        {
            firstId = busIds[0];
        }
        else if (trainIds.Contains(id))
        {
            firstId = trainIds[0];
        }
        else if(shipIds.Contains(id))
        {
            firstId = shipIds[0];
        }

        return firstId;
    }

    /// <summary>
    /// Sets the move-in delay before showing. myUIView is null-checked because this can run before
    /// Start. When id is given, the matching tab is selected.
    /// </summary>
    public void OnShow(float delayTime = 0, int id = -1)
    {
        if (myUIView != null)
        {
            myUIView.ShowBehavior.Animation.Move.StartDelay = delayTime;
            myUIView.Show();
        }

        if(Global.isGuideRuning(true))
        {
          
            // Replaces any earlier entry under key 13, so the guide always points at this panel's
            // close button.
            if(_id == 1)
            {
                //停乘关闭按钮
                if (GuideManager.instance.FingerGoDic.ContainsKey(13) == false)
                {
                    GuideManager.instance.FingerGoDic.Add(13, closeBtn);
                }
                else
                {
                    GuideManager.instance.FingerGoDic[13] = closeBtn;
                }
            }
        }

        ShowItems(delayTime);

        if(id != -1)
        {
            showTab(id);
        }
    }

    /// <summary>
    /// Stops the particle, then hides the view and every item. myUIView must already be cached by
    /// Start.
    /// </summary>
    public void OnHide()
    {
        if(particle != null)
        {
            particle.Stop();
        }
        myUIView.Hide();
        HideItems();
    }

    /// <summary>
    /// Item i shows after delayTime + 0.1·(i+1); with a delay of 0.2, three items appear at 0.3,
    /// 0.4 and 0.5.
    /// </summary>
    public void ShowItems(float delayTime)
    {
        for (int i = 0; i < lvUpItems.Length; i++)
        {
            lvUpItems[i].OnShow(delayTime + 0.1f * (i + 1));
        }
    }

    public void HideItems()
    {
        foreach (FacilityLvUpItem item in lvUpItems)
        {
            item.OnHide();
        }
    }

    /// <summary>
    /// Must be called before Update can do anything, because _data is null until it runs. Unlike
    /// Refresh, it sets the title, the stat labels and the view's name.
    /// </summary>
    public void Init(int id)
    {
        _id = id;
        FacilityData facilityData = GameConfigManager.instance.GetFacilityById(_id);
        FacilityChild c = GameDataManager.instance.GetFacilityCurrentChildIdById(_id);
        prevChildID = c.id;
        prevViewID = _id;
        _data = GameDataManager.instance.GetFacilityById(_id);
        titleText.text = facilityData.name;
        Sprite s = null;
        if(GameConfigNew.CurSceneIndex == 2)
        {
            s = Resources.Load<Sprite>("Sprites/FacilityChildren2/child_" + ResetId(_id) + "/" + c.id);
            if(!s)
            {
                s = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + ResetId(_id) + "/" + c.id);
            }
        }
        else
        {
            s = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + _id + "/" + c.id);
        }
        iconImage.sprite = s;
        nameText.text = c.name;
        desText.text = c.des;
        addText.text = "+" + c.add * 100 + "%";
        lvPro.SetMin(c.minLv);
        lvPro.SetMax(c.maxLv);
        lvPro.SetValue(_data.level_1);

        Text priceTitle = valueGo1.transform.Find("title").GetComponent<Text>();
        Text priceText = valueGo1.transform.Find("num").GetComponent<Text>();
        Text seatTitle = valueGo2.transform.Find("title").GetComponent<Text>();
        Text seatText = valueGo2.transform.Find("num").GetComponent<Text>();
        Text queueTitle = valueGo3.transform.Find("title").GetComponent<Text>();
        Text queueText = valueGo3.transform.Find("num").GetComponent<Text>();
        Text intervalTitle = valueGo4.transform.Find("title").GetComponent<Text>();
        Text intervalText = valueGo4.transform.Find("num").GetComponent<Text>();

        // Stations keep the seat row visible. Facility 15 hides the queue row and relabels the
        // seat row. Every other facility hides the seat row.
        if (Global.isStation(id))
        {
            priceTitle.text = SingletonBase<TextManager>.instance.getString("text_667");
            intervalTitle.text = SingletonBase<TextManager>.instance.getString("text_684");
            valueGo2.SetActive(true);
        }
        else if (id == 15)
        {
            priceTitle.text = SingletonBase<TextManager>.instance.getString("text_700");
            seatTitle.text = SingletonBase<TextManager>.instance.getString("text_679");
            intervalTitle.text = SingletonBase<TextManager>.instance.getString("text_701");
            valueGo3.SetActive(false);

        }
        else
        {
            priceTitle.text = SingletonBase<TextManager>.instance.getString("text_700");
            intervalTitle.text = SingletonBase<TextManager>.instance.getString("text_701");
            valueGo2.SetActive(false);
        }
        priceText.text = Global.serializeNumber(Global.FacilityPrice(_id));
        seatText.text = Global.FacilitySeat(_id).ToString();
        queueText.text = Global.FacilityQueueNum(_id).ToString();
        intervalText.text = Global.FacilityInterval(_id) + "S";
        if(id == 15)
        {
            seatText.text += SingletonBase<TextManager>.instance.getString("text_665");
        }




        // Names the view per facility and hides it without animation, so the panel starts closed.
        GetComponent<UIView>().ViewName = "facility_child_view_" + _id;
        GetComponent<UIView>().InstantHide();

        for (int i = 0; i < lvUpItems.Length; i++)
        {
            lvUpItems[i].Init(_id, i);
        }
    }

    /// <summary>
    /// Binds the panel to another facility, usually a group member chosen by SwitchTab. It updates
    /// the icon, name, description, bonus and items, but not the title or stat labels.
    /// </summary>
    public void Refresh(int id)
    {
        _id = id;
        FacilityData facilityData = GameConfigManager.instance.GetFacilityById(_id);
        FacilityChild c = GameDataManager.instance.GetFacilityCurrentChildIdById(_id);
        prevChildID = c.id;
        prevViewID = _id;
        _data = GameDataManager.instance.GetFacilityById(_id);
        // Levels of another facility: no level-up effect on the next update.
        _isFirstUpdate = true;
        // A locked facility shows only its first item. An unlocked one shows again any items that
        // are hidden.
        if (_data.isLock)
        {
            showOneItem();
        }
        else
        {
            showThreeItem();
        }
        Sprite s = null;
        if (GameConfigNew.CurSceneIndex == 2)
        {
            s = Resources.Load<Sprite>("Sprites/FacilityChildren2/child_" + ResetId(_id) + "/" + c.id);
            if (!s)
            {
                s = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + ResetId(_id) + "/" + c.id);
            }
        }
        else
        {
            s = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + _id + "/" + c.id);
        }
        iconImage.sprite = s;
        nameText.text = c.name;
        desText.text = c.des;
        addText.text = "+" + c.add * 100 + "%";

        for (int i = 0; i < lvUpItems.Length; i++)
        {
            
            // Each item is given the lock state, the configured newCost and whether the previous
            // group member is locked.
            lvUpItems[i].Refresh(_id, i, _data.isLock, facilityData.newCost, GetUpLevelIsLock());
        }
    }

    //上一级是否被锁
    private bool GetUpLevelIsLock()
    {
        // An id in no group is never reported as locked.
        if (planeIds.Contains(_id))
        {
            return _GetUpLevelIsLock(planeIds);
        }
        if(busIds.Contains(_id))
        {
            return _GetUpLevelIsLock(busIds);
        }
        if (trainIds.Contains(_id))
        {
            return _GetUpLevelIsLock(trainIds);
        }
        if (shipIds.Contains(_id))
        {
            return _GetUpLevelIsLock(shipIds);
        }
        return false;
    }

    /// <summary>
    /// Called only with the list that contains _id, so index is 0–3. Members at index 0 and 1 never
    /// report a lock. Members at index 2 and 3 check the member before them; for id 23 that is 22.
    /// </summary>
    private bool _GetUpLevelIsLock( List<int> ids)
    {
        int index = ids.IndexOf(_id);
        if (index != 0 && index != 1)
        {
            int prevId = ids[(index - 1)];
            FacilityDomain prevFacility = GameDataManager.instance.GetFacilityById(prevId);
            if (prevFacility.isLock == true)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowInfoPop()
    {

        // The popup is opened on the MasterCanvas and given the group's base id, so every member
        // of a group shows the same info.
        UIPopup up = UIPopupManager.ShowPopup("Popup_Info", true, false, "MasterCanvas");
        Popup_Info info = up.GetComponent<Popup_Info>();
        info.Init(ResetId(_id));
    }

    public void ShowPriceEffect()
    {
        EffectsManager.instance.ShowUICirlceEffect(priceImgTransform);
    }

    /// <summary>
    /// Pulses both the seat icon and the queue icon.
    /// </summary>
    public void ShowSeatEffect()
    {
        EffectsManager.instance.ShowUICirlceEffect(seatImgTransform);
        EffectsManager.instance.ShowUICirlceEffect(queueImgTransform);
    }

    public void ShowIntervalEffect()
    {
        EffectsManager.instance.ShowUICirlceEffect(intervalImgTransform);
    }

    private void ShowIconChangeEffect()
    {
        EffectsManager.instance.ShowIconLvUpEffect(iconImage.rectTransform);
    }

    /// <summary>
    /// Highlights the tab, then refreshes with the member at that index in _id's group; for
    /// example, _id 27 with index 2 refreshes 28. An index outside 0–3, or an _id in no group,
    /// changes only the highlight.
    /// </summary>
    public void SwitchTab(int index)
    {
        curTabIndex = index;
        SetDefaultIcon(index);
        switch (index)
        {
            case 0:
                if (planeIds.Contains(_id))
                {
                    Refresh(planeIds[0]);
                }
                else if(busIds.Contains(_id))
                {
                    Refresh(busIds[0]);
                }
                else if (trainIds.Contains(_id))
                {
                    Refresh(trainIds[0]);
                }
                else if (shipIds.Contains(_id))
                {
                    Refresh(shipIds[0]);
                }
                    break;
            case 1:
                if (planeIds.Contains(_id))
                {
                    Refresh(planeIds[1]);
                }
                else if (busIds.Contains(_id))
                {
                    Refresh(busIds[1]);
                }
                else if (trainIds.Contains(_id))
                {
                    Refresh(trainIds[1]);
                }
                else if (shipIds.Contains(_id))
                {
                    Refresh(shipIds[1]);
                }
                break;
            case 2:
                if (planeIds.Contains(_id))
                {
                    Refresh(planeIds[2]);
                }
                else if (busIds.Contains(_id))
                {
                    Refresh(busIds[2]);
                }
                else if (trainIds.Contains(_id))
                {
                    Refresh(trainIds[2]);
                }
                else if (shipIds.Contains(_id))
                {
                    Refresh(shipIds[2]);
                }
                break;
            case 3:
                if (planeIds.Contains(_id))
                {
                    Refresh(planeIds[3]);
                }
                else if (busIds.Contains(_id))
                {
                    Refresh(busIds[3]);
                }
                else if (trainIds.Contains(_id))
                {
                    Refresh(trainIds[3]);
                }
                else if (shipIds.Contains(_id))
                {
                    Refresh(shipIds[3]);
                }
                break;
        }
    }


    /// <summary>
    /// Reshows only the items that are inactive, staggering them among themselves: if items 1 and 2
    /// were hidden, they appear at 0.1 s and 0.2 s.
    /// </summary>
    public void showThreeItem()
    {
        int index = 0;
        for (int i = 0; i < lvUpItems.Length; i++)
        {
            if(lvUpItems[i].gameObject.activeSelf == false)
            {
                lvUpItems[i].OnShow(0.1f * (index + 1));
                index += 1;
            }
        }
    }

    /// <summary>
    /// The first item appears after 0.1 s and every other item is hidden.
    /// </summary>
    public void showOneItem()
    {
        for (int i = 0; i < lvUpItems.Length; i++)
        {
            if(i == 0)
            {
                lvUpItems[0].OnShow(0.1f * (i + 1));
            }
            else
            {
                lvUpItems[i].OnHide();
            }
        }
    }

    /// <summary>
    /// Each tab image needs a Text child. The selected tab's text turns purple (108, 95, 245) and
    /// the others white.
    /// </summary>
    private void SetDefaultIcon(int index)
    {
        if (tabImgs == null || tabImgs.Length == 0)
        {
            return;
        }
        for (int i = 0; i < tabImgs.Length; i++)
        {
            if(index != i)
            {
                tabImgs[i].sprite = defaultImg;
                tabImgs[i].GetComponentInChildren<Text>().color = new Color32(255, 255, 255, 255);
            }
            else
            {
                tabImgs[index].sprite = selectImg;
                tabImgs[index].GetComponentInChildren<Text>().color = new Color32(108, 95, 245, 255);
            }
        }

    }

    /// <summary>
    /// Shows the view, picks the label list and tab index from the group containing id, writes the
    /// labels, then lets SwitchTab refresh. An id in no group gets tab 0 and keeps the previous
    /// label list.
    /// </summary>
    public void showTab(int id)
    {
        GetComponent<UIView>().Show();
        int tabIndex = 0;
        if (planeIds.Contains(id))
        {
            curTabTexts = trafficNames;
            tabIndex = planeIds.IndexOf(id);
        }
        else if(busIds.Contains(id))
        {
            curTabTexts = busNames;
            tabIndex = busIds.IndexOf(id);
        }
        else if (trainIds.Contains(id))
        {
            curTabTexts = trafficNames;
            tabIndex = trainIds.IndexOf(id);
        }
        else if (shipIds.Contains(id))
        {
            curTabTexts = shipNames;
            tabIndex = shipIds.IndexOf(id);
        }

        for (int i = 0; i < tabTexts.Length; i++)
        {
            tabTexts[i].text = curTabTexts[i];
        }
        SwitchTab(tabIndex);
    }
}
