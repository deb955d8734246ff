/*
 * Shows VIP scenery for completed video goals: Refresh walks the legends in the save data, runs on
 * Start and again on each UnlockVip event, and only ever switches pieces on, never back off.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utilities;
using Doozy.Engine;

public class VipBuild : MonoBehaviour
{
    public GameObject door;
    public GameObject vipDoor;
    public GameObject vipAd;
    public GameObject vipSeat;
    public List<GameObject> totalSeats;
    
    private void Start()
    {
        Refresh();
    }

    private void Refresh()
    {
        var domain = SingletonBase<GameDataManager>.instance.Domain.legends;

        for (int i = 0; i < domain.Length; i++)
        {
            // A legend counts as done when its watch count reaches totalCount; float division
            // means a totalCount of 0 with any watches gives infinity and counts, while 0 of 0
            // gives NaN and does not.
            if (domain[i].watchVideoCount / (float)domain[i].totalCount >= 1)
            {
                // Only indices 3, 4 and 5 have scenery; index 4 also hides every normal seat.
                if (i == 3)
                {
                    vipAd?.SetActive(true);
                }
                else if (i == 4)
                {
                    if (vipSeat != null)
                    {
                        vipSeat.SetActive(true);
                    }
                    
                    if (totalSeats != null)
                    {
                        foreach (var seat in totalSeats)
                        {
                            seat.SetActive(false);
                        }
                    }
                }else if (i == 5)
                {
                    vipDoor?.SetActive(true);
                    door?.SetActive(false);
                }
            }
        }
    }
    
    
    private void OnEnable()
    {
        Message.AddListener<GameEventMessage>("UnlockVip", OnMessage);
    }

    private void OnMessage(GameEventMessage obj)
    {
        Refresh();
    }

    private void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>("UnlockVip", OnMessage);
    }
}
