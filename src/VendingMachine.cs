/*
 * Pays a money reward when tapped, at most once every Config.Vending_Interval seconds. _timer
 * grows every frame, and once it passes the interval GetEffect is shown as a ready hint. A tap
 * that hits a VendingMachine with the same Vending_Id may show an interstitial ad, then resets the
 * timer, updates three task counters and adds money. As the InterstitialIDCallback, it reports a
 * shown ad through PostAD.
 */
using System;
using System.Numerics;
using Core.Input;
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

public class VendingMachine : MonoBehaviour, InterstitialIDCallback
{
    public GameObject GetEffect;

    public int Vending_Id;

    /// <summary>
    /// This default is replaced by Config.AdPossibility on every InterstitialAd call.
    /// </summary>
    private int adPossibility = 30;

    private float _timer;

    private bool _isInputInit;

    // Use this for initialization
    void Start ()
    {
        // If InputController does not exist yet, Update keeps retrying, and _isInputInit stops a
        // second subscription.
        if (Singleton<InputController>.instanceExists && !_isInputInit)
        {
            InputController.instance.tapped += OnTapped;
            _isInputInit = true;
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	    if (Singleton<InputController>.instanceExists && !_isInputInit)
	    {
	        InputController.instance.tapped += OnTapped;
	        _isInputInit = true;
	    }
        _timer += Time.deltaTime;

	    if (_timer > Config.Vending_Interval)
	    {
	        GetEffect.SetActive(true);
	    }
	    else
	    {
	        GetEffect.SetActive(false);
	    }
    }

    private void OnDestroy()
    {
        if (!Singleton<InputController>.instanceExists)
            return;
        InputController.instance.tapped -= OnTapped;
    }

    public void OnTapped(PointerActionInfo pointer)
    {
        // Taps are ignored until the interval has passed since the last reward.
        if (pointer.startedOverUI || _timer < Config.Vending_Interval)
            return;

        RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(pointer.currentPosition));
        foreach (var h in hits)
        {
            if (h.collider.gameObject.GetComponent<VendingMachine>())
            {
                // Matching is by Vending_Id, so any machine with the same id counts. Every hit
                // carrying a VendingMachine is checked until one matches.
                if (h.collider.gameObject.GetComponent<VendingMachine>().Vending_Id == Vending_Id)
                {
                    InterstitialAd ();
                    GetAward();
                    break;
                }
            }
        }
    }

    void GetAward()
    {
        _timer = 0;
        // The argument to Global.GetOfflineMoney is a random int from 14 to 21, since the upper
        // bound is exclusive.
        BigInteger awardMoney = Global.GetOfflineMoney(UnityEngine.Random.Range(14, 22));
        //任务数据
        GameDataManager.instance.UpdateTaskValue(2,0,2,1);
        //新手任务任务
        GameDataManager.instance.UpdateNewTaskValue(2, 0, 2, 1);
        //限时任务
        GameDataManager.instance.UpdateTimeLimitedTaskValue(4, 1);

        // The amount goes through Global.GetLegendaryEarnTotal with 101. The value AddMoney
        // returns is the number shown in the effect.
        awardMoney = Global.GetLegendaryEarnTotal(awardMoney, 101);

        var addedMoney = GameDataManager.instance.AddMoney(awardMoney);
        EffectsManager.instance.SpawnParticleEffect(GetEffect.transform, ParticleName.MoneyBlast, false, addedMoney.serializeNumber());
    }

    void InterstitialAd()
    {
        adPossibility = Config.AdPossibility;
        // random runs from 1 to 100, so a config value of 30 shows an ad on 30 of the 100
        // outcomes.
        var random = UnityEngine.Random.Range(1, 101);
        Debug.Log("random = "+ random + "config = " + adPossibility);
        if (random <= adPossibility)
        {
            AdManager.instance.showInterstitialAd(this);
        }
    }

   public void OnAdshow(string placementID)
    {

        //NetWork
        NetworkUtil.Instance.PostAD(1, 4, 1, 0, 1, placementID);
    }
}
