// Free money, effects and the developer aids, as GameScene and GameScene02 hold them.
using Core.Utilities;
using Doozy.Engine.Nody;
using PassengerTransportTycoon.Agents;
using PassengerTransportTycoon.Objects;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Build;

public static class ExtraViews
{
    public static void Build(GameObject master, GraphController graph)
    {
    }

    // The developer aids, once the world is built: Space gives diamonds (TestTaskCoinDiamond), taps
    // are logged (Test), the ticket office's level-ups are logged (TestBuildingLvUpBtnTouched); world
    // 1's vehicles mirror their speed (DebugEntity); world 2 has a button that moves the open lines'
    // trains and planes on (TestAIGroup) and one that renumbers the exits of PassengerExit1
    // (KingChangeName).
    public static void Aids(GameObject master)
    {
        GameObject aids = Go("DeveloperAids");
        TestTaskCoinDiamond coinDiamond = Add<TestTaskCoinDiamond>(Go("TestTaskCoinDiamond", aids));
        coinDiamond.isCoin = false;
        Add<Test>(Go("Test", aids));
        GameObject lvUp = Go("TestBuildingLvUpBtnTouched", aids);
        Add<ConfigID>(lvUp).BuildingType = BuildingEnum.Building;
        Add<TestBuildingLvUpBtnTouched>(lvUp);

        if (SceneManager.GetActiveScene().name != "GameScene02")
        {
            foreach (InitialSpawnPoint spawner in Object.FindObjectsOfType<InitialSpawnPoint>())
            {
                foreach (GameObject prefab in spawner.Prefabs)
                {
                    if (prefab.GetComponent<TransportAgent>() != null)
                        Add<DebugEntity>(prefab);
                }
            }
            return;
        }
        // The group holds the trains and planes of the lines open at the start (a locked line's
        // vehicle is hidden before it starts).
        TestAIGroup aiGroup = Add<TestAIGroup>(Go("TestAIGroup"));
        foreach (FacilityComNew facility in Object.FindObjectsOfType<FacilityComNew>())
        {
            foreach (GameObject vehicle in facility.AIPoolAutoList)
            {
                if (vehicle.GetComponent<EZAIPoint_GetOnNotify>() != null && !GameDataManager.instance.IsLockFacilityById(facility.ConfigID))
                    vehicle.transform.SetParent(aiGroup.transform, true);
            }
        }
        Button("SearchPathBtn", master, aiGroup, "OnSearchPathBtnClicked");
        Transform exits = GameObject.Find("PassengerExit1").transform;
        KingChangeName changeName = Add<KingChangeName>(exits.gameObject);
        changeName.nameNew = "Exit";
        changeName.namesArr = new GameObject[exits.childCount];
        for (int i = 0; i < exits.childCount; i++)
            changeName.namesArr[i] = exits.GetChild(i).gameObject;
        Button("KingChangeName", master, changeName, "Change");
    }

    // Characters typed into an input field with a TextMeshPro validator: the field hands each one to
    // the validator, which edits the text and the caret ('\0' turns the character away).
    public static string Type(string validator, string typed)
    {
        TMP_InputValidator check = validator == "phone" ? new TMP_PhoneNumberValidator() : (TMP_InputValidator)new TMP_DigitValidator();
        string text = "";
        int caret = 0;
        foreach (char ch in typed)
            check.Validate(ref text, ref caret, ch);
        return text;
    }
}
