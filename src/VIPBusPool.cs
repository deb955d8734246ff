/*
 * On a Popup_Vip bus message with a positive count, sets the count on the get-down pool and sets
 * the sibling AIPoolAuto's SpawnCount to 1.
 */
using Doozy.Engine;
using MelroNia;
using System;
using UnityEngine;

public class VIPBusPool : MonoBehaviour {

    public AIPoolBase AIGetDownTarget;
    [HideInInspector]
    public AIPoolAuto VIPBusPoolAuto;

    private void Awake() {
        VIPBusPoolAuto = GetComponent<AIPoolAuto>();
    }

    private void CreateVIPBus() {
        // Sets the spawn count to 1 instead of adding to it.
        VIPBusPoolAuto.SpawnCount = 1;
    }

    private void OnEnable()
    {
        Message.AddListener<Popup_Vip.CustomMessage>(OnMessage);
    }

    private void OnDisable()
    {
        Message.RemoveListener<Popup_Vip.CustomMessage>(OnMessage);
    }

    void OnMessage(Popup_Vip.CustomMessage message)
    {
        // Messages of other VIP types, or with a count of zero or below, are ignored.
        if (message.Type == VipType.Bus && message.Num > 0)
        {
            AIGetDownTarget.SetSpawnCount((int)message.Num);

            CreateVIPBus();
        }
    }
}
