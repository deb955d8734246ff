/*
 * Drives one facility unlock card. Init stores the id and cost, loads the icon, and picks one of
 * three states: buy button, check mark, or locked label. The choice depends on whether the
 * previous config entry and this facility are locked in GameDataManager. OnShow repeats that
 * choice for the stored id, so Init must run first. Update enables the buy button only while money
 * is strictly above the cost, and OnClick spends the coins, unlocks the facility, and fires
 * level-up events for it and, in scene 2, for its whole vehicle group, then returns to the main
 * menu.
 */
using System.Numerics;
using Core.Utilities;
using Doozy.Engine;
using Doozy.Engine.Nody;
using PassengerTransportTycoon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BigInteger = System.Numerics.BigInteger;
using DG.Tweening;
using static PassengerTransportTycoon.Global;

public class NewFacilityItem : MonoBehaviour
{
    public Image iconImage;
    public Text titleText;
    public Text desText;
    public Doozy.Engine.UI.UIButton button;
    public GameObject checkedImg;
    public GameObject unclockLabel;
    /// <summary>
    /// Config id of this card; set by Init and read by OnShow, OnClick and registerGuide.
    /// </summary>
    private int _id;
    /// <summary>
    /// Price in coins, parsed once in Init and compared against money every frame in Update.
    /// </summary>
    private BigInteger _cost;
    private float _timer;

    private void Start()
    {
        button.OnClick.OnTrigger.Event.AddListener(() => { OnClick(); });
    }

    public void Init(int id, string title, string des, string cost)
    {
        _id = id;
        // BigInteger.Parse throws on a cost string that is not a whole number, so the config must
        // hold plain digits; the label below formats the same string for display.
        _cost = BigInteger.Parse(cost);
        // Resources.Load returns null when nothing exists at this path, leaving the image without
        // a sprite.
        iconImage.sprite =
            Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + _id + "/icon"); //强制要求每个子图片里都有icon.png
        titleText.text = title;
        desText.text = des;
        button.SetLabelText(serializeNumber(cost));

        // Finds the config entry whose id matches _id and picks the card state from two flags: the
        // previous entry's lock and this facility's lock. Owned always shows the check; not owned
        // shows the buy button only when the previous entry is unlocked, otherwise the locked
        // label. The loop starts at 1, so an id found only at index 0 gets no state here.
        for (int i = 1; i < SingletonBase<GameConfigManager>.instance.Config.FacilityConfig.Length; i++)
        {
            if (SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[i].id == _id)
            {
                //如果遇到bus部分 该id的config上一级id lock了
                var prevConfig = GetPrevConfig(i);
                if (SingletonBase<GameDataManager>.instance.IsLockFacilityById(prevConfig.id))
                {
                    //如果当前部分已经unlock
                    if (!SingletonBase<GameDataManager>.instance.IsLockFacilityById(_id))
                    {
                        button.gameObject.SetActive(false);
                        checkedImg.SetActive(true);
                        unclockLabel.SetActive(false); //如果上一级bus没完成，那么该热门路线也做不到unlock
                    }
                    else
                    {
                        //如果当前部分还没unlock
                        button.gameObject.SetActive(false);
                        checkedImg.SetActive(false);
                        unclockLabel.SetActive(true);
                    }
                }
                else //如果遇到bus部分 该id的config上一级id 已经解锁
                {
                    //如果当前部分已经unlock
                    if (!SingletonBase<GameDataManager>.instance.IsLockFacilityById(_id))
                    {
                        button.gameObject.SetActive(false);
                        checkedImg.SetActive(true);
                        unclockLabel.SetActive(false);
                    }
                    else //如果当前部分还没unlock
                    {
                        button.gameObject.SetActive(true);
                        checkedImg.SetActive(false);
                        unclockLabel.SetActive(false);
                    }
                }

                // Only the first matching entry counts.
                break;
            }
        }


        // Id 0 is always shown as owned, overriding whatever the loop chose.
        if (_id == 0)
        {
            button.gameObject.SetActive(false);
            checkedImg.SetActive(true);
            unclockLabel.SetActive(false);
        }
    }

    /// <summary>
    /// Same state choice as Init, rerun when the panel is shown so cards reflect unlocks made
    /// since; it relies on _id set by Init.
    /// </summary>
    public void OnShow()
    {
        for (int i = 1; i < SingletonBase<GameConfigManager>.instance.Config.FacilityConfig.Length; i++)
        {
            if (SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[i].id == _id)
            {
                //如果遇到bus部分 该id的config上一级id lock了
                var prevConfig = GetPrevConfig(i);
                if (SingletonBase<GameDataManager>.instance.IsLockFacilityById(prevConfig.id))
                {
                    //如果当前部分已经unlock
                    if (!SingletonBase<GameDataManager>.instance.IsLockFacilityById(_id))
                    {
                        button.gameObject.SetActive(false);
                        checkedImg.SetActive(true);
                        unclockLabel.SetActive(false); //如果上一级bus没完成，那么该热门路线也做不到unlock
                    }
                    else
                    {
                        //如果当前部分还没unlock
                        button.gameObject.SetActive(false);
                        checkedImg.SetActive(false);
                        unclockLabel.SetActive(true);
                    }
                }
                else //如果遇到bus部分 该id的config上一级id 已经解锁
                {
                    //如果当前部分已经unlock
                    if (!SingletonBase<GameDataManager>.instance.IsLockFacilityById(_id))
                    {
                        button.gameObject.SetActive(false);
                        checkedImg.SetActive(true);
                        unclockLabel.SetActive(false);
                    }
                    else //如果当前部分还没unlock
                    {
                        button.gameObject.SetActive(true);
                        checkedImg.SetActive(false);
                        unclockLabel.SetActive(false);
                    }
                }

                break;
            }
        }
    }

    public void registerGuide()
    {
        // Only the card for id 2 registers its buy button in FingerGoDic under key 103, replacing
        // any earlier entry so the guide targets the current instance.
        if (_id == 2)
        {
            if (!GuideManager.instance.FingerGoDic.ContainsKey(103))
            {
                GuideManager.instance.FingerGoDic.Add(103, button.gameObject);
            }
            else
            {
                GuideManager.instance.FingerGoDic[103] = button.gameObject;
            }
        }
    }

    private void OnClick()
    {
        // Strict comparison: money exactly equal to _cost does not buy, matching the check in
        // Update.
        if (SingletonBase<GameDataManager>.instance.GetMoney() > _cost)
        {
            // Coins are removed by adding the negated cost before the unlock, then the card
            // switches straight to its owned state without waiting for OnShow.
            SingletonBase<GameDataManager>.instance.AddMoney(-_cost);
            SingletonBase<GameDataManager>.instance.UnlockFacilityById(_id);
            button.gameObject.SetActive(false);
            checkedImg.SetActive(true);
            unclockLabel.SetActive(false);

            GameEventMessage.SendEvent("LvUpFacility_" + _id.ToString());

            // In scene index 2 a purchase also updates shared scenery: a train unlock opens build
            // domains 1 and 2, and every facility id in the same vehicle group (bus, train, ship
            // or plane) gets its own level-up event.
            if (GameConfigNew.CurSceneIndex == 2)
            {
                if (isTrain(_id))
                {
                    SingletonBase<GameDataManager>.instance.Domain.buildDomains[1].UnLock();
                    SingletonBase<GameDataManager>.instance.Domain.buildDomains[2].UnLock();
                    GameEventMessage.SendEvent("LvUpBuilding_1");
                    GameEventMessage.SendEvent("LvUpBuilding_4");
                }

                GameEventMessage.SendEvent("LvUpFacility_3DText");

                if (isBus(_id))
                {
                    foreach (var id in GetBusIDs())
                    {
                        GameEventMessage.SendEvent("LvUpFacility_" + id);
                    }
                }
                else if (isTrain(_id))
                {
                    foreach (var id in GetTrainIDs())
                    {
                        GameEventMessage.SendEvent("LvUpFacility_" + id);
                    }
                }
                else if (isShip(_id))
                {
                    foreach (var id in GetShipIDs())
                    {
                        GameEventMessage.SendEvent("LvUpFacility_" + id);
                    }
                }
                else if (isPlane(_id))
                {
                    foreach (var id in GetPlaneIDs())
                    {
                        GameEventMessage.SendEvent("LvUpFacility_" + id);
                    }
                }
            }

            // After the purchase the transport graph returns to MainMenu and the guide receives a
            // CameraState.Run message carrying _id.
            GraphController.Get("TransportGraphController").GoToNodeByName("MainMenu");

            Message.Send(new GuideManager.CustomMessage(CameraState.Run, _id));
            
            SingletonBase<GameDataManager>.instance.UpdateNewTaskValue(6, _id, 0, 1);

        }
    }
    /// <summary>
    /// Runs every frame even while the button is hidden, keeping its enabled state in step with
    /// current money.
    /// </summary>
    private void Update()
    {
        if (SingletonBase<GameDataManager>.instance.GetMoney() > _cost)
        {
            button.EnableButton();
        }
        else
        {
            button.DisableButton();
        }
    }
}
