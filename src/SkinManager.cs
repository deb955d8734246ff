/*
 * Switches a facility's visible skin among its child objects according to the current child level
 * divided by SkinInterval. Start indexes and hides every child and then shows the initial skin;
 * UpdateSkin runs again every 30 frames. While the EZAIPoint_GetOnNotify on this object reports
 * movement, the visible skin stays as it is and only movingSkinIndex is updated.
 */
using DG.Tweening;
using Obraren.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Data;
using Core.Utilities;
using Doozy.Engine;
using Spine.Unity;
using PassengerTransportTycoon;
using Random = UnityEngine.Random;

/// <summary>
/// 设施外观组件，可更改外观
/// </summary>
[DefaultExecutionOrder(100)]
public class SkinManager : MonoBehaviour {

    public int ConfigID;
    public int SkinInterval;
    

    [HideInInspector]
    public int curSkinIndex;
    [HideInInspector]
    public int movingSkinIndex;

    /// <summary>
    /// Keyed by child position in the hierarchy, filled once in Start.
    /// </summary>
    private Dictionary<int, GameObject> IndexSkinDic = new Dictionary<int, GameObject>();
    private FacilityChild curChild;

    private Transform _transform;


    private EZAIPoint_GetOnNotify aiPoint;

    void Start()
    {
        _transform = transform;
        curChild = GameDataManager.instance.GetFacilityCurrentChildIdById(ConfigID);
        aiPoint = GetComponent<EZAIPoint_GetOnNotify>();

        for ( var i = 0; i < _transform.childCount; i++ )
        {
            IndexSkinDic.Add( i, _transform.GetChild( i ).gameObject );
            _transform.GetChild( i ).gameObject.SetActive( false );
        }

        // curChild.id = 7 with SkinInterval = 3 gives skin 2; the index must exist among the
        // children or the lookup throws.
        curSkinIndex = curChild.id / SkinInterval;
        IndexSkinDic[curSkinIndex].SetActive(true);

        UpdateSkin();
    }

    void Update()
    {
        // Polls every 30th frame instead of listening for upgrade messages.
        if (Time.frameCount % 30 == 0)
        {
            UpdateSkin();
        }
    }

    private void UpdateSkin()
    {
        if (aiPoint.isMoving == false)
        {
            curChild = GameDataManager.instance.GetFacilityCurrentChildIdById(ConfigID);
            curSkinIndex = curChild.id / SkinInterval;

            foreach (var skin in IndexSkinDic.Values)
                skin.SetActive(false);

            // For planes only skins 0 to 3 are ever shown; a higher index leaves every skin
            // hidden.
            if (Global.isPlane(ConfigID))
            {
                if (curSkinIndex < 4)
                    IndexSkinDic[curSkinIndex].SetActive(true);
            }
            else
                IndexSkinDic[curSkinIndex].SetActive(true);
        }
        else
        {
            // Records the target skin without showing it while the point is moving.
            curChild = GameDataManager.instance.GetFacilityCurrentChildIdById(ConfigID);
            movingSkinIndex = curChild.id / SkinInterval;
        }
    }
}
