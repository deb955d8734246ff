/*
 * Holds game-wide tuning values as public static members of one class, read directly by other
 * code. All but one are plain mutable fields set once at type initialization. The level cap for
 * one facility is a property that recomputes from the current scene on each read. Two timing and
 * probability values branch on the DEBUG flag.
 */
using UnityEngine;

namespace PassengerTransportTycoon
{
    static class Config
    {
        public static int Facility_SM_Max_Level2
        {
            get
            {
                // Evaluated on every read, so the cap follows scene changes: scene index 1 gives
                // 6, and any other index gives 10.
                if (GameConfigNew.CurSceneIndex == 1)
                {
                    return 6;
                }
                else
                {
                    return 10;
                }
            }
        }




        /// <summary>
        /// Static initializers run in textual order, so the later fields that test DEBUG take its
        /// value once at type initialization; setting it at runtime won't change them.
        /// </summary>
        public static bool DEBUG = false;
        public static string Channel = "unknow";//渠道
        public static string UID = "";
        
        public static float Double_Earn_Interval = 300;// 播放广告出现双倍金币的时间间隔 5分钟
        public static int Building_Machine_Max = 6;
        public static int Building_Max_Level = 100;
        public static int Building_Skin_Total = 10;
        public static int Facility_Max_Level2 = 10;
        public static int Facility_Max_Level3 = 10;
        public static int Park_Max_Level1 = 10;
        public static int Park_Max_Level2 = 20;
        public static int Park_Max_Level3 = 20;
        public static int Train_Queue_Total = 3;
        public static int Bus_Queue_Total = 4;
        public static int JiaYou_Queue_Total = 9;

        public static int MAX_PERSON = 500;
        public static int Passenger_Skin_Total = 12;
        public static int Car_Skin_Total = 10;
        public static int Task_Max_Show_Count= 3 ;

        public static int Auto_Del_Stop_Agent_Interval = 70;//隔多久自动清理已经停运的接驳车,单位秒
        public static float Vending_Interval = 60;// 售卖机的时间间隔 1分钟
        public static int Offline_Award_Interval = 300;//离线奖励显示时长 单位秒 5分钟
        public static int Offline_Award_MaxTime = 7200;//离线奖励最长2小时
        public static int Ad_UI_Pop_Interval = DEBUG ? 5 : 120;//两次广告界面弹出间隔时间
        public static int Ad_ReLoad_Interval = 30;//广告失败后重新加载间隔
        public static int VIP_Car_High_Award_Prob = DEBUG ? 99 : 35;

        public static int Ad_Cost_Diamond = 30;
        public static int EarnPers_Total = 60;
        /// <summary>
        /// The normal size of 60 falls between the 20 and 80 bounds.
        /// </summary>
        public static int Min_Camera_Size = 20;
        public static int Max_Camera_Size = 80;
        public static int Normal_Camera_Size = 60;
        public static int TimeLimited_Interval = 180;//限时获得道具间隔
        /// <summary>
        /// Kept as one comma-separated string, so readers must split and parse it into three
        /// numbers.
        /// </summary>
        public static string RATE = "70,30,10";
        public static int TOTAL_GDT_SHOW_COUNT = 500;
        public static string TIPS = "今日广告次数已达上限,明天再来吧";
        public static string TIP = "今日广告次数已达上限";
        public static string CODEID = "";
        public static int LastFacilityID01 = 20;
        public static int AdPossibility = 30;
        public static string ReportServer = "https://tgame.zalvolix.com";//上报服务器地址
    }
}
