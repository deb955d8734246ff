/*
 * Pages through the upgrade views of unlocked facilities. UpdateData collects unlocked facility
 * IDs below 21 into _facilityIds in array order. It creates one child view per ID under the
 * "panel" child, using childView for traffic IDs in scene 2 and childViewPrefab otherwise. _Idx is
 * the position of the shown page in _facilityIds. ShowPageById, nextPage and prePage hide that
 * page before showing another. On "GoTo LvUpFacility" it refreshes the list and opens the tapped
 * facility's page.
 */
using Core.Utilities;
using Doozy.Engine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LvUpFacilityView : MonoBehaviour
{
    public GameObject childView;
    public GameObject childViewPrefab;
    private int _Idx;

    private List<int> _facilityIds;
    private Dictionary<int, LvUpFacilityChildView> _facilityChildrenDic;

    /// <summary>
    /// Base IDs of the four traffic groups; each group list below begins with its base ID, which
    /// ResetId returns.
    /// </summary>
    List<int> trafficIds = new List<int>() { 1, 4, 13, 17 };
    List<int> planeIds = new List<int>() { 13, 21, 22, 23 };
    List<int> trainIds = new List<int>() { 4, 24, 25, 26 };
    List<int> busIds = new List<int>() { 1, 27, 28, 29 };
    List<int> shipIds = new List<int>() { 17, 30, 31, 32 };
    private void Start()
    {
        _facilityChildrenDic = new Dictionary<int, LvUpFacilityChildView>();
        _facilityIds = new List<int>();
        _Idx = 0;
        UpdateData();
    }

    private void UpdateData()
    {
        FacilityDomain[] facilities = GameDataManager.instance.Domain.facilities;

        // Starting at 1 means facilities[0] is never listed; IDs already present are not added
        // twice, and IDs of 21 and above are excluded.
        for (int i = 1; i < facilities.Length; i++)
        {
            FacilityDomain fac = facilities[i];

            if (!fac.isLock && !_facilityIds.Contains(fac.id) && fac.id < 21)
            {
                _facilityIds.Add(fac.id);
            }
        }


        // Views are created once per ID and kept, so later calls only add views for newly unlocked
        // IDs.
        foreach (int id in _facilityIds)
        {
            if (!_facilityChildrenDic.ContainsKey(id))
            {
                if (trafficIds.Contains(id) && GameDataManager.instance.GetSceneID() == 2)
                {

                    LvUpFacilityChildView view = Instantiate(childView, transform.Find("panel")).GetComponent<LvUpFacilityChildView>();

                    view.Init(id);

                    _facilityChildrenDic.Add(id, view);

                }
                else
                {

                    LvUpFacilityChildView view = Instantiate(childViewPrefab, transform.Find("panel")).GetComponent<LvUpFacilityChildView>();

                    view.Init(id);

                    _facilityChildrenDic.Add(id, view);
                }
            }

        }
    }

    private void OnEnable()
    {
        Message.AddListener<GameEventMessage>("GoTo LvUpFacility", OnMessage);
    }

    private void OnDisable()
    {
        Message.RemoveListener<GameEventMessage>("GoTo LvUpFacility", OnMessage);
    }

    void OnMessage(GameEventMessage message)
    {
        // Refreshing first makes sure a newly unlocked facility already has a page.
        UpdateData();

        if (GameConfigNew.CurSceneIndex == 1)
        {
            BaseCom ce = message.Source.GetComponent<BaseCom>();
            if (ce)
            {
                if (_facilityIds.Contains(ce.ConfigID))
                {
                    ShowPageById(_facilityIds.IndexOf(ce.ConfigID), ce.ConfigID);
                }
                else
                {
                    // An unlisted facility opens the first page but still passes its own ID to
                    // that view.
                    ShowPageById(0, ce.ConfigID);
                }
            }
            else
            {
                ShowPageById(0, -1);
            }
        }
        else if (GameConfigNew.CurSceneIndex == 2)
        {
            FacilityComNew ce = message.Source.GetComponent<FacilityComNew>();
            if (ce)
            {
                // IDs 21 to 32 are accepted even when unlisted, because ResetId maps them to a
                // base ID. For example, 22 is in planeIds, so it maps to 13, and page 13 opens
                // with 22 passed through. If the base ID is not listed, IndexOf gives -1 and
                // ShowPageById does nothing.
                if (_facilityIds.Contains(ce.ConfigID) || (ce.ConfigID >= 21 && ce.ConfigID <= 32))
                {
                    ShowPageById(_facilityIds.IndexOf(ResetId(ce.ConfigID)), ce.ConfigID);
                }
                else
                {
                    ShowPageById(0, ce.ConfigID);
                }
            }
            else
            {
                ShowPageById(0, -1);
            }
        }
    }

    public void OnShow()
    {

    }

    public void ShowPageById(int index, int id)
    {
        // Rejects -1 and every index when the list is empty.
        if (index < 0 || index > _facilityIds.Count - 1)
        {
            return;
        }
        Debug.Log("======现实:" + index + " 隐藏:" + _Idx);
        // The old page is hidden only when it differs, so reopening the same page just calls
        // OnShow again.
        if (_Idx != index)
        {
            _facilityChildrenDic[_facilityIds[_Idx]].OnHide();
            _Idx = index;
        }
        Debug.Log("Idx=" + _facilityIds[_Idx]);
        _facilityChildrenDic[_facilityIds[_Idx]].OnShow(0.4f, id);
    }

    /// <summary>
    /// IDs of 20 or below come back unchanged; higher IDs map to the first entry of the group that
    /// contains them, and an unmatched ID comes back as is.
    /// </summary>
    private int ResetId(int id)
    {
        int newId = id;
        if (id > 20)
        {
            if (planeIds.Contains(id))
            {
                newId = planeIds[0];
            }
            else if (busIds.Contains(id))
            {
                newId = busIds[0];
            }
            else if (trainIds.Contains(id))
            {
                newId = trainIds[0];
            }
            else if (shipIds.Contains(id))
            {
                newId = shipIds[0];
            }
        }
        return newId;
    }


    public void nextPage()
    {
        // With fewer than two pages there is nothing to flip to.
        if (_facilityIds.Count < 2)
        {
            return;
        }

        _facilityChildrenDic[_facilityIds[_Idx]].OnHide();

        _Idx++;

        // Wraps from the last page back to index 0.
        if (_Idx >= _facilityIds.Count)
        {
            _Idx = 0;
        }
        _facilityChildrenDic[_facilityIds[_Idx]].OnShow(0.4f, -1);

    }

    public void prePage()
    {
        if (_facilityIds.Count < 2)
        {
            return;
        }
        _facilityChildrenDic[_facilityIds[_Idx]].OnHide();

        _Idx--;

        // Wraps from index 0 to the last page.
        if (_Idx < 0)
        {
            _Idx = _facilityIds.Count - 1;
        }

        _facilityChildrenDic[_facilityIds[_Idx]].OnShow(0.4f, -1);
    }
}
