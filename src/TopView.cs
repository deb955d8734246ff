/*
 * Top bar that shows money, diamonds and income per second, easing each display toward the value
 * in GameDataManager instead of jumping. Work happens only on every slowScale-th frame. Each
 * displayed value keeps its own start value and timer, and the start is replaced by the current
 * value only when the timer reaches 1. The AdManager double flag doubles the shown income and
 * toggles its badge, and coin and diamond easing pause through isCanShowCoin and isCanShowDiamond.
 */
using PassengerTransportTycoon;
using Core.Utilities;
using System.Numerics;
using Doozy.Engine;
using UnityEngine;
using UnityEngine.UI;
using static PassengerTransportTycoon.Global;

public class TopView : MonoBehaviour
{
    public Text moneyText;
    public Text diamondText;
    public Text moneyPerSecText;
    public GameObject doubaleImg;
    private BigInteger _showMoney;
    private BigInteger _showMoneyPerSec;
    private int _showDiamond;
    private float _showMoneyTimer;
    private float _showMoneyPerSecTimer;
    private float _showDiamondTimer;
    /// <summary>
    /// Update runs its body once every this many frames, and the timers scale deltaTime by it to
    /// make up for the skipped frames.
    /// </summary>
    private int slowScale = 10;

    void Start()
    {
        _showMoney = SingletonBase<GameDataManager>.instance.GetMoney();
        _showDiamond = SingletonBase<GameDataManager>.instance.GetDiamond();
        moneyText.text = serializeNumber(_showMoney);
        diamondText.text = _showDiamond.ToString();
        if (AdManager.instance.doubleSwitch)
        {
            doubaleImg.SetActive(true);
            _showMoneyPerSec = SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS() * 2;
        }
        else
        {
            doubaleImg.SetActive(false);
            _showMoneyPerSec = SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS();
        }

        moneyPerSecText.text = "+ " + serializeNumber(_showMoneyPerSec) + " / Sec";

        // Static access point set in Start, so it is null before the first TopView starts and
        // points at the last one to start.
        instance = this;

        waitDiamondTimer = waitDiamondTime;
        // Both countdowns start from waitDiamondTime; there is no separate coin wait value.
        waitCoinTimer = waitDiamondTime;

    }

    void Update()
    {
        if (Time.frameCount % slowScale == 0)
        {
            if (_showMoney != SingletonBase<GameDataManager>.instance.GetMoney())
            {
                if (isCanShowCoin)
                {
                    // The timer reaches 1 in about half a second: at 60 fps deltaTime is about
                    // 0.0167, times 2 times 10 adds about 0.33 per active frame, so three active
                    // frames (30 frames) finish the ease.
                    _showMoneyTimer += Time.deltaTime * 2 * slowScale;
                    if (_showMoneyTimer >= 1)
                    {
                        _showMoneyTimer = 0;
                        _showMoney = SingletonBase<GameDataManager>.instance.GetMoney();
                        moneyText.text = serializeNumber(_showMoney);
                    }
                    else
                    {
                        // Interpolates from the last settled value to the current one; if money
                        // changes mid-ease the end point moves but the start stays put.
                        moneyText.text =
                            serializeNumber(Lerp(_showMoney, SingletonBase<GameDataManager>.instance.GetMoney(),
                                _showMoneyTimer));
                    }
                }
            }

            if (_showDiamond != SingletonBase<GameDataManager>.instance.GetDiamond())
            {
                if (isCanShowDiamond)
                {
                    _showDiamondTimer += Time.deltaTime * 2 * slowScale;
                    if (_showDiamondTimer >= 1)
                    {
                        _showDiamondTimer = 0;
                        _showDiamond = SingletonBase<GameDataManager>.instance.GetDiamond();
                        diamondText.text = _showDiamond.ToString();
                    }
                    else
                    {
                        // Diamonds ease through float Lerp and are floored for display.
                        diamondText.text = Mathf
                            .FloorToInt(Mathf.Lerp(_showDiamond, SingletonBase<GameDataManager>.instance.GetDiamond(),
                                _showDiamondTimer)).ToString();
                    }
                }
            }
            
            // Income easing shares one timer and one start value across both branches, so toggling
            // the double flag mid-ease continues from the current timer toward the new target.
            if (AdManager.instance.doubleSwitch)
            {
                doubaleImg.SetActive(true);
                if (_showMoneyPerSec != SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS() * 2)
                {
                    _showMoneyPerSecTimer += Time.deltaTime * 2 * slowScale;
                    if (_showMoneyPerSecTimer >= 1)
                    {
                        _showMoneyPerSecTimer = 0;
                        _showMoneyPerSec = SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS() * 2;
                        moneyPerSecText.text = "+ " + serializeNumber(_showMoneyPerSec) + " / Sec";
                    }
                    else
                    {
                        moneyPerSecText.text = "+ " +
                                               serializeNumber(Lerp(_showMoneyPerSec,
                                                   SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS() * 2,
                                                   _showMoneyPerSecTimer)) + " / Sec";
                    }
                }
            }
            else
            {
                doubaleImg.SetActive(false);
                if (_showMoneyPerSec != SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS())
                {
                    _showMoneyPerSecTimer += Time.deltaTime * 2 * slowScale;
                    if (_showMoneyPerSecTimer >= 1)
                    {
                        _showMoneyPerSecTimer = 0;
                        _showMoneyPerSec = SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS();
                        moneyPerSecText.text = "+ " + serializeNumber(_showMoneyPerSec) + " / Sec";
                    }
                    else
                    {
                        moneyPerSecText.text = "+ " +
                                               serializeNumber(Lerp(_showMoneyPerSec,
                                                   SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS(),
                                                   _showMoneyPerSecTimer)) + " / Sec";
                    }
                }
            }
        }
    }

    public Image diamondImage;
    public Image coinImage;

    public float waitDiamondTime = 1;


    private float waitDiamondTimer;

    /// <summary>
    /// Countdown helper: each call subtracts this frame's deltaTime and returns true once the timer
    /// is at or below zero; the timer keeps going negative on later calls.
    /// </summary>
    private bool WaitDiamondTimeFunc()
    {
        waitDiamondTimer -= Time.deltaTime;
        if (waitDiamondTimer <= 0)
        {
            return true;
        }
        return false;
    }

    private float waitCoinTimer;

    private bool WaitCoinTimeFunc()
    {
        waitCoinTimer -= Time.deltaTime;
        if (waitCoinTimer <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// When false, money or diamond changes are not animated and the text holds its old value;
    /// within this class they are only ever set back to true.
    /// </summary>
    public bool isCanShowCoin = true;
    public bool isCanShowDiamond = true;
    
    private void OnEnable()
    {
        Message.AddListener<Doozy.Engine.GameEventMessage>(OnMessageKing);
    }

    /// <summary>
    /// Null messages are ignored; only the kingCoin and kingDiamond event names have an effect.
    /// </summary>
    private void OnMessageKing(Doozy.Engine.GameEventMessage obj)
    {
        if (obj == null)
        {
            return;
        }

        if (obj.EventName == "kingCoin")
        {
            isCanShowCoin = true;
        }

        if (obj.EventName == "kingDiamond")
        {
            isCanShowDiamond = true;
        }
    }

    private void OnDisable()
    {
        Message.RemoveListener<Doozy.Engine.GameEventMessage>(OnMessageKing);
    }

    public static TopView instance;
}
