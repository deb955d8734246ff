/*
 * Pressing Space grants num coins or diamonds, depending on isCoin, plays the matching award
 * effect and calls CompletedNewTask. The diamond branch also posts a network event.
 */
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine;

public class TestTaskCoinDiamond: MonoBehaviour 
{
    public int num = 10;
    public bool isCoin = true;
    void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            if (isCoin)
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Money);
                // Money is passed as a BigInteger, while diamonds take the int directly.
                GameDataManager.instance.AddMoney(new System.Numerics.BigInteger(num));
                GameDataManager.instance.CompletedNewTask();
            }
            else
            {
                EffectsManager.instance.SpawnBoomAward(BoomAwardType.Diamond);
                GameDataManager.instance.AddDiamond(num);
                GameDataManager.instance.CompletedNewTask();
                //NetWork
                NetworkUtil.Instance.PostData(NetworkUtil.TYPE_GET, NetworkUtil.OPT_1);
            }
            
            
        }
    }
}
