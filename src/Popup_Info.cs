/*
 * Fills a facility info popup. Init looks up the facility by id, sets its name as the title, and
 * resizes a list of item GameObjects under Container to match the facility's children count. It
 * then writes each child's unlock level, icon sprite and bonus percentage into the matching item.
 * Items are kept between calls and are only added or destroyed by the difference in count.
 */
using System.Collections.Generic;
using Core.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Info : MonoBehaviour
{
    public Text TitleText;
    public Transform Container;
    public GameObject Info_item_prefab;

    private List<GameObject> _containerList;
    void Start()
    {
        if (_containerList == null)
        {
            _containerList = new List<GameObject>();
        }
    }
     
    public void Init(int id)
    {
        var facility = GameConfigManager.instance.GetFacilityById(id);
        TitleText.text = facility.name;

        
        if (_containerList == null)
        {
            _containerList = new List<GameObject>();
        }

        
        // A positive value means there are more children than items, so the shortfall is
        // instantiated. Zero or negative removes the surplus from the end; for example, 3 items
        // and 1 child destroys 2.
        var betweenCnt = facility.children.Length - _containerList.Count;
        if (betweenCnt > 0)
        {
            for (var i = 0; i < betweenCnt; i++)
            {
               var cur = Instantiate(Info_item_prefab, Container);
                
               _containerList.Add(cur);
            }
        }
        else
        {
            for (var i = Mathf.Abs(betweenCnt); i > 0; i--)
            {
                var cur = _containerList[_containerList.Count - 1];
                _containerList.Remove(cur);
                Destroy(cur);
            }
        }

        for (var i = 0; i < facility.children.Length; i++)
        {
            var data = facility.children[i];
            // Depends on the resize above, which guarantees an item exists for every child index.
            var go = _containerList[i];
            //解锁等级
            go.transform.Find("title").GetComponent<Text>().text = data.minLv.ToString();
            var sp = go.transform.Find("Icon_bg").Find("Icon").GetComponent<Image>();
            Sprite s=null;
            // In scene index 2 the alternate sprite folder is tried first, falling back to the
            // default folder when nothing loads from that path.
            if (GameConfigNew.CurSceneIndex == 2)
            {
                s = Resources.Load<Sprite>("Sprites/FacilityChildren2/child_" + id + "/" + i);
             if (!s)
             {
                 s = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + id + "/" + i);
             }
            }
            else
            {
                s = Resources.Load<Sprite>("Sprites/FacilityChildren/child_" + id + "/" + i);
         
            }
            sp.sprite =s;
            // add is a fraction shown as a percentage, so an add of 0.5 displays as "+50%".
            go.transform.Find("add").Find("add_text").GetComponent<Text>().text = "+" + (data.@add * 100) + "%";

        }
    }
}
