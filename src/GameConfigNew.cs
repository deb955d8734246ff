/*
 * Holds static game settings: the current scene index, starting at 1, and two lookup tables from
 * integer ids to fixed name strings.
 */
using System;
using System.Collections.Generic;
using Doozy.Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;


public class GameConfigNew 
{
    public static int CurSceneIndex
    {
        get 
        {
            return _curSceneIndex;
        }
        set 
        {
            _curSceneIndex = value;
        }
    }

    private static int _curSceneIndex = 1;

    /// <summary>
    /// Keys run from 0 to 20; several keys map to the same string.
    /// </summary>
    public static Dictionary<int,string> FaciAngryFaceDic = new Dictionary<int, string>()
    {
        {0,"angry" },
        {1,"大巴生气" },
        {2,"汉堡店生气" },
        {3,"超市生气" },
        {4,"火车生气" },
        {5,"蛋糕店生气" },
        {6,"大巴生气" },
        {7,"简餐店生气" },
        {8,"火车生气" },
        {9,"电玩大厅生气" },
        {10,"衣服店生气" },
        {11,"飞机生气" },
        {12,"珠宝店生气" },
        {13,"飞机生气" },
        {14,"披萨店生气" },
        {15,"angry" },
        {16,"angry" },
        {17,"游轮生气" },
        {18,"游轮生气" },
        {19,"火箭生气" },
        {20,"飞船生气" }
    };

    /// <summary>
    /// Keys 0 to 2 each map to a separate string.
    /// </summary>
    public static Dictionary<int, string> BuildAngryFaceDic = new Dictionary<int, string>()
    {
        {0,"售票生气" },
        {1,"安检生气" },
        {2,"检票生气" }
    };
}
