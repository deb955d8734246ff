/*
 * Shows the one child model under "models" whose index is the building level divided by
 * Config.Building_Skin_Total, capped at the last skin. Start caches the children named "0" through
 * "n-1" and hides them. Update rechecks the level every 30 frames and swaps the visible model when
 * the index changes.
 */
using Core.Utilities;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Entities;
using System.Collections.Generic;
using UnityEngine;

public class TicketMachine : MonoBehaviour {

    public int ParentId;
    public int Index;
    private int _modelIdx;

    private Dictionary<int, Transform> _modelDic;

	// Use this for initialization
	void Start () {
        // This is integer division; with 3 skins, level 7 gives index 2, and level 10 gives 3,
        // which is then capped to 2.
        _modelIdx = GameDataManager.instance.GetBuildingLvById(ParentId, Index)/Config.Building_Skin_Total;
        _modelDic = new Dictionary<int, Transform>();

        for (int i = 0; i < Config.Building_Skin_Total; i++)
        {
            // The "models" child must exist, or Find on it throws.
            Transform model = transform.Find("models").Find(i.ToString());
            if (model != null && !_modelDic.ContainsKey(i))
            {
                _modelDic.Add(i, model);
                model.gameObject.SetActive(false);
            }
            else if(_modelDic.ContainsKey(i))
            {
                _modelDic[i] = model;
            }
        }
        if (_modelIdx >= Config.Building_Skin_Total)
        {
            _modelIdx = Config.Building_Skin_Total - 1;
        }

        // Throws KeyNotFoundException if there is no child for this index.
        _modelDic[_modelIdx].gameObject.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () {
        if (Time.frameCount%30 == 0)
        {

            // Once the last skin is shown, no further change is checked, because the index cannot
            // go higher.
            if (_modelIdx != GameDataManager.instance.GetBuildingLvById(ParentId, Index) / Config.Building_Skin_Total && _modelIdx < Config.Building_Skin_Total - 1)
            {
                _modelDic[_modelIdx].gameObject.SetActive(false);

                _modelIdx = GameDataManager.instance.GetBuildingLvById(ParentId, Index) / Config.Building_Skin_Total;
                if (_modelIdx > Config.Building_Skin_Total - 1)
                {
                    _modelIdx = Config.Building_Skin_Total - 1;
                }
                _modelDic[_modelIdx].gameObject.SetActive(true);
            }
        }
    }
}
