/*
 * Loads a fixed list of textures from Resources under "Expression/" into a name-keyed dictionary
 * during Awake, and maps node names onto those texture names. Awake sets the static instance and
 * fills the cache, so other code must not call instance before this object's Awake has run.
 * GetPicNameByNodeName returns the first listed name that appears inside the node name, or "angry"
 * when none does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AngryManager : MonoBehaviour
{
    public static AngryManager instance;
    /// <summary>
    /// Filled once by LoadAllPics. A name that Resources.Load cannot find still gets an entry, and
    /// its value is null.
    /// </summary>
    Dictionary<string, Texture> angryPicDict = new Dictionary<string, Texture>();

    string[] picNameArr;
    // Use this for initialization
    void Awake()
    {
        instance = this;
        picNameArr = AngryPicName.nameArr;
        LoadAllPics();
    }

    /// <summary>
    /// 加载头像所有图片
    /// </summary>
    void LoadAllPics()
    {
        angryPicDict.Clear();
        for (int i = 0; i < picNameArr.Length; i++)
        {
            Texture tex = Resources.Load<Texture>("Expression/" + picNameArr[i]);
            // Skipping repeated names keeps Add from throwing, and the first occurrence wins.
            if (!angryPicDict.ContainsKey(picNameArr[i]))
            {
                angryPicDict.Add(picNameArr[i], tex);
            }
        }
    }

    public Texture GetTexureByName(string picName)
    {
        // Throws KeyNotFoundException for any name that LoadAllPics did not add.
        return angryPicDict[picName];
    }

    public string GetPicNameByNodeName(string nodeName)
    {
        string picName = "";
        for (int i = 0; i < picNameArr.Length; i++)
        {
            // Array order decides ties: a node name that contains two listed names resolves to the
            // one earlier in nameArr.
            if (nodeName.IndexOf(picNameArr[i]) != -1)
            {
                picName = picNameArr[i];
                break;
            }
        }
        if (picName == "")
        {
            picName = "angry";
        }

        return picName;
    }

    // Use this for initialization
    void Start()
    {

    }
}

public static class AngryPicName
{



   public static string[] nameArr = new string[]{
   "售票生气",
   "安检生气",
   "蛋糕店生气",
   "披萨店生气",
   "超市生气",
   "珠宝店生气",
   "简餐店生气",
   "电玩大厅生气",
   "衣服店生气",
   "火车生气",
   "检票生气",
   "大巴生气",
   "汉堡店生气",
   "飞机生气",
   "免税生气",
   "游轮生气",
   "飞船生气",
   "火箭生气"
   };
}
