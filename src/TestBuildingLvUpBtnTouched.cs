/*
 * Listens for the "LvUpBuilding_" + ConfigID message, with ConfigID read from a sibling ConfigID
 * component, then logs and calls UpdateSelf.
 */
using Doozy.Engine;
using UnityEngine;


public class TestBuildingLvUpBtnTouched : MonoBehaviour
{
    private int ConfigID;

    private void Awake()
    {
        // Awake runs before OnEnable, so the listener name already has the right id.
        ConfigID = GetComponent<ConfigID>().ID;
    }

    private void OnEnable()
    {
        Message.AddListener<GameEventMessage>("LvUpBuilding_" + ConfigID, OnMessage);
    }

    private void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>("LvUpBuilding_" + ConfigID, OnMessage);
    }

    void OnMessage(GameEventMessage message)
    {
        Debug.Log("点击了升级按钮");

        UpdateSelf();
    }

    private void UpdateSelf()
    {
    }

}
