/*
 * Static helpers that turn saved facility and building levels from the GameDataManager singleton
 * and tuning strings from the GameConfigManager singleton into capacities, rates, upgrade costs
 * and earnings. Money amounts are BigInteger so they can grow past the range of 64-bit integers.
 * Earnings run from FacilityPrice through GetLegendaryEarnTotal, which applies the legendary
 * bonuses matched to the facility and then the bonus with id 1; FacilityEarnPerS divides that by
 * FacilityInterval. When GameConfigNew.CurSceneIndex is 2, several results change, and transport
 * ids collapse to the first id of their group. The remaining helpers format durations and large
 * numbers for display and sort facility ids into station groups.
 */
using Core.Utilities;
using DG.Tweening;
using PassengerTransportTycoon;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BigInteger = System.Numerics.BigInteger;

namespace PassengerTransportTycoon
{
    static class Global
    {
        /// <summary>
        /// 当前公园的停车场车位数
        /// </summary>
        /// <returns>The count.</returns>
        public static int ParkCout()
        {
            // Each level_1 of facility 0 adds five spaces, so level 3 gives 15.
            return SingletonBase<GameDataManager>.instance.GetFacilityById(0).level_1 * 5;
        }

        /// <summary>
        /// 每分钟可接待车辆数量
        /// </summary>
        /// <returns></returns>
        public static float CarPerMinute()
        {
            // Grows linearly with level_2 of facility 0: level 1 gives 5.0 cars per minute and
            // level 4 gives 11.0.
            return (float)System.Math.Round(SingletonBase<GameDataManager>.instance.GetFacilityById(0).level_2 * 2.0f + 3, 2);
        }


        /// <summary>
        /// Uses the same formula as CarPerMinute, but reads level_2 of facility 15.
        /// </summary>
        public static float JiaYouCarPerMinute()
        {
            return (float)System.Math.Round(SingletonBase<GameDataManager>.instance.GetFacilityById(15).level_2 * 2.0f + 3, 2);
        }

        /// <summary>
        /// 每分钟可接待游客数量
        /// </summary>
        /// <returns></returns>
        public static float PersonPerMinute()
        {
            // Grows by three per level_3 of facility 0: level 1 gives 6.0 and level 2 gives 9.0.
            return (float)System.Math.Round(SingletonBase<GameDataManager>.instance.GetFacilityById(0).level_3 * 3.0f + 3, 2);
        }

        /// <summary>
        /// 停车场停车数量升级花费
        /// </summary>
        /// <returns></returns>
        public static BigInteger ParkCountUpCost()
        {
            // ParkCout is level_1 × 5, so dividing by 5 gives back level_1.
            int dian = ParkCout() / 5;
            // At dian 1, the inner term is 1.0275^0 × 0^0.935 = 0, so the exponent is -1 and the
            // cost is 500 / 1.96 × 100 ≈ 25510.2.
            double cost = 500 * System.Math.Pow(1.96,System.Math.Pow(1.0275,(dian - 1)) * System.Math.Pow(dian - 1,0.935) - 1) * 100;
            // The BigInteger constructor drops the fraction, so 25510.2 becomes 25510.
            BigInteger tempInt = new BigInteger(cost);

            // Rounds up to the next multiple of 500: 25510 % 500 = 10, so the result is (51 + 1) ×
            // 500 = 26000. A value that is already a multiple goes through the else branch
            // unchanged.
            if (tempInt % 500 > 0)
            {
                tempInt = (tempInt / 500 + 1) * 500;
            }
            else
            {
                tempInt = tempInt / 500 * 500;
            }
            return tempInt;
        }

        /// <summary>
        /// 停车场停车速度升级花费
        /// </summary>
        /// <returns></returns>
        public static BigInteger ParkCarUpCost()
        {
            // The speed upgrade cost depends only on level_2 of facility 0.
            int lv = SingletonBase<GameDataManager>.instance.GetFacilityById(0).level_2;

            // The cost grows by ×1.65 per level. Level 2 gives 41250, already a multiple of 50.
            // Level 3 gives 68062.5, which truncates to 68062 and rounds up to 68100.
            double cost = 250 * System.Math.Pow(1.65, lv - 1) * 100;
            BigInteger tempInt = new BigInteger(cost);

            if (tempInt % 50 > 0)
            {
                tempInt = (tempInt / 50 + 1) * 50;
            }
            else
            {
                tempInt = tempInt / 50 * 50;
            }
            return tempInt;
        }

        /// <summary>
        /// 公园人流量升级花费
        /// </summary>
        /// <returns></returns>
        public static BigInteger ParkPersonUpCost()
        {
            int lv = SingletonBase<GameDataManager>.instance.GetFacilityById(0).level_3;

            // At level 1, 0^0.9425 is 0, so the cost is 1050 / 2.08 × 100 ≈ 50480. The step below
            // rounds that up to 50500.
            double cost = 1050 * System.Math.Pow(2.08,System.Math.Pow(1.0125,(lv - 1)) * System.Math.Pow(lv - 1,0.9425) - 1) * 100;
            BigInteger tempInt = new BigInteger(cost);

            if (tempInt % 500 > 0)
            {
                tempInt = (tempInt / 500 + 1) * 500;
            }
            else
            {
                tempInt = tempInt / 500 * 500;
            }
            return tempInt;
        }

        /// <summary>
        /// 队列升级花费
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public static BigInteger FacilityQueueUpCost(int _id)
        {
            
            // idx is the position of _id in the configured facility array. It stays 0 when the id
            // is missing, the same as for the first entry.
            GameDataManager gdm = SingletonBase<GameDataManager>.instance;
            GameConfigManager gcm = SingletonBase<GameConfigManager>.instance;
            int idx = 0;
            FacilityData[] FacilityConfig = gcm.Config.FacilityConfig;
            // Count() is the LINQ extension over the array and equals its Length.
            int count = FacilityConfig.Count();
            for (int i = 0; i < count; i++)
            {
                if (FacilityConfig[i].id == _id)
                {
                    idx = i;
                    break;
                }
            }

            FacilityDomain ft = gdm.GetFacilityById(_id);
            // value3[0] in the config holds the base cost of the queue upgrade.
            double v1Up = double.Parse(gcm.GetFacilityById(_id).value3[0]);
            // The exponent is (level_3 - 1) / 3 truncated to an integer, so the cost rises only
            // every third level. For example, base 1000, idx 1 and level_3 4 give 1000 × 3^1 =
            // 3000, which rounds up to the next multiple of 5000: 5000.
            return new BigInteger(System.Math.Ceiling((v1Up * System.Math.Pow((idx + 2), (int)((ft.level_3 - 1) / 3.0f))) / 5000) * 5000);
        }

        /// <summary>
        /// 座位升级花费
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public static BigInteger FacilitySeatUpCost(int _id)
        {
            GameDataManager gdm = SingletonBase<GameDataManager>.instance;
            GameConfigManager gcm = SingletonBase<GameConfigManager>.instance;

            int idx = 0;
            FacilityData[] FacilityConfig = gcm.Config.FacilityConfig;
            int count = FacilityConfig.Count();
            for (int i = 0; i < count; i++)
            {
                if (FacilityConfig[i].id == _id)
                {
                    idx = i;
                    break;
                }
            }

            FacilityDomain ft = gdm.GetFacilityById(_id);
            // value2[0] is the base seat-upgrade cost. FacilitySeat and FacilityQueueNum read
            // value2[1] and value2[2].
            double v1Up = double.Parse(gcm.GetFacilityById(_id).value2[0]);

            // Computes base × (idx + 0.25)^(level_2 - 1) and rounds up to a multiple of 10000. For
            // example, base 20000, idx 2 and level_2 3 give 20000 × 2.25² = 101250, which becomes
            // 110000.
            BigInteger cost = new BigInteger(System.Math.Ceiling(v1Up * System.Math.Pow(idx + 0.25, (ft.level_2 - 1)) / 10000) * 10000);

            LegendaryData tempdata;
            LegendaryDomain templengend;

            // Only non-station facilities get this discount.
            if (!isStation(_id))
            {
                tempdata = gcm.GetLegendaryDataById(7);//最热门
                templengend = gdm.GetLegendaryDomainById(7);
                // Subtracts valueBase × lv percent. BigInteger division truncates, so the discount
                // rounds down. For example, valueBase 2 at lv 3 takes 6% off.
                cost -= cost * tempdata.valueBase * templengend.lv / 100;
            }

            return cost;
        }

        /// <summary>
        /// 等级升级花费
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public static BigInteger FacilityLvUpCost(int _id)
        {
            GameDataManager gdm = SingletonBase<GameDataManager>.instance;
            GameConfigManager gcm = SingletonBase<GameConfigManager>.instance;

            FacilityDomain ft = gdm.GetFacilityById(_id);
            FacilityData facilityConfig = gcm.GetFacilityById(_id);
            FacilityChild currentChild = gdm.GetFacilityCurrentChildIdById(_id);
            // A maxLv of -1 marks the top level. The method then returns -1 instead of a cost, so
            // callers must check for a negative value.
            if (currentChild.maxLv == -1)//设施已升至满级。
            {
                return -1;
            }
            double v1Up = double.Parse(facilityConfig.value1[0]);
            // Computes base × 1.0215^(level_1 - 1), with the fraction dropped. For example, base
            // 1000 at level 11 gives about 1237.
            return new BigInteger(v1Up * System.Math.Pow(facilityLvUpCostScale, ft.level_1 - 1));
        }

        /// <summary>
        /// 出发间隔
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public static float FacilityInterval(int _id)
        {
            GameDataManager gdm = SingletonBase<GameDataManager>.instance;
            GameConfigManager gcm = SingletonBase<GameConfigManager>.instance;

            FacilityData facilityConfig = gcm.GetFacilityById(_id);
            FacilityDomain ft = gdm.GetFacilityById(_id);

            // value3[1] is the starting interval and value3[2] is how much each level_3 above 1
            // removes from it.
            float baseInterval = float.Parse(facilityConfig.value3[1]);
            float subInterval = float.Parse(facilityConfig.value3[2]);
            // For example, base 10, a step of 0.5 and level_3 5 give 10 - 0.5 × 4 = 8.
            float intervalTotal = baseInterval - subInterval * (ft.level_3 - 1);

            // When the per-level cuts would reach zero or below, the interval is clamped to 1
            // before any bonus applies.
            if (intervalTotal <= 0)
            {
                intervalTotal = 1;
            }

            if (!isStation(_id))
            {
                // Non-stations then lose valueBase × lv percent of the interval from legendary 6.
                LegendaryData tempdata = gcm.GetLegendaryDataById(6);//最易接近
                LegendaryDomain templengend = gdm.GetLegendaryDomainById(6);
                intervalTotal -= intervalTotal * tempdata.valueBase * templengend.lv / 100;
            }

            return (float)System.Math.Round(intervalTotal, 2);
        }

        /// <summary>
        /// 设施出发队列
        /// </summary>
        /// <param name="_id"></param>
        public static int FacilityQueueNum(int _id)
        {
            GameDataManager gdm = SingletonBase<GameDataManager>.instance;
            GameConfigManager gcm = SingletonBase<GameConfigManager>.instance;

            FacilityDomain ft = gdm.GetFacilityById(_id);
            if (isStation(_id))
            {
                FacilityData facilityConfig = gcm.GetFacilityById(_id);

                // For stations, value2[1] is the base queue length. Each level_2 above 1 adds
                // subQueue + 1 slots.
                int queueBase = int.Parse(facilityConfig.value2[1]);
                int subQueue = int.Parse(facilityConfig.value2[2]);

                // For example, base 3, subQueue 1 and level_2 4 give 3 + 2 × 3 = 9.
                return queueBase + (subQueue + 1) * (ft.level_2 - 1);
            }
            // Non-stations ignore the config and get 5 slots plus one per level_2.
            return 5 + ft.level_2;
        }


        public static float FacilitySeatPerS(int _id)
        {
            // Facility 0 returns 0 before any config lookup.
            if (_id == 0)
            {
                return 0;
            }
            // Divides seats per departure by seconds between departures. For example, 12 seats
            // every 4 s gives 3.
            return (float)System.Math.Round(FacilitySeat(_id) / FacilityInterval(_id), 2);
        }

        public static int FacilitySeat(int _id)
        {
            GameDataManager gdm = SingletonBase<GameDataManager>.instance;
            GameConfigManager gcm = SingletonBase<GameConfigManager>.instance;

            FacilityData facilityConfig = gcm.GetFacilityById(_id);
            FacilityDomain ft = gdm.GetFacilityById(_id);

            // Any exception while reading or parsing value2[1] and value2[2] gives 0 seats instead
            // of propagating.
            try
            {
                int seatBase = int.Parse(facilityConfig.value2[1]);
                int subSeat = int.Parse(facilityConfig.value2[2]);
                // Seats grow by subSeat for each level_2 above 1.
                return seatBase + subSeat * (ft.level_2 - 1);
            }
            catch (Exception e)
            {
                return 0;
            }

        }

        /// <summary>
        /// 设施总收益
        /// </summary>
        /// <param name="_id"></param>
        public static BigInteger FacilityEarnPerS(int _id)
        {
            // Facility 0 earns nothing and skips all lookups.
            if (_id == 0)
            {
                return 0;
            }

            BigInteger temp;
            // Stations earn the price once per seat on each departure; other facilities earn the
            // price once per departure.
            if(isStation(_id))
            {
                temp = FacilityPrice(_id) * FacilitySeat(_id);
            }
            else
            {
                temp = FacilityPrice(_id);
            }

            // Amounts above int.MaxValue stay in BigInteger and are divided by the interval in
            // thousandths of a second. For example, an interval of 2.5 divides by 2500 and then
            // multiplies by 1000, so the result is a multiple of 1000.
            if (temp > int.MaxValue)
            {
                float intervalTemp = FacilityInterval(_id);
                if (intervalTemp <= 0)
                {
                    intervalTemp = 1;
                }

                temp /= (int)(intervalTemp * 1000);

                temp *= 1000;
            }
            else
            {
                // Smaller amounts are divided as a double, and the fraction is dropped when the
                // result is converted back.
                float intervalTemp = FacilityInterval(_id);
                if (intervalTemp <= 0)
                {
                    intervalTemp = 1;
                }
                double tempDouble = (double)temp;
                tempDouble /= intervalTemp;
                temp = new BigInteger(tempDouble);
            }

            return temp;
        }

        public static BigInteger FacilityPrice(int _id)
        {
            GameDataManager gdm = SingletonBase<GameDataManager>.instance;
            GameConfigManager gcm = SingletonBase<GameConfigManager>.instance;

            FacilityData facilityConfig = gcm.GetFacilityById(_id);
            FacilityDomain ft = gdm.GetFacilityById(_id);

            // value1[1] is the base price and value1[2] the increase for each level_1 above 1.
            double v2Base = double.Parse(facilityConfig.value1[1]);
            double subV2 = double.Parse(facilityConfig.value1[2]);
            // The running value is kept in the static facilityPriceV between the steps below.
            facilityPriceV = v2Base + subV2 * (ft.level_1 - 1);

            float multi = 1;
            FacilityChild[] children = facilityConfig.children;
            // Children are walked in array order. The loop stops at the first child whose minLv is
            // above level_1, so children after that one are skipped whatever their minLv.
            for (int i = 0; i < children.Length; i++)
            {
                FacilityChild tempchild = children[i];
                if (ft.level_1 < tempchild.minLv)
                {
                    break;
                }
                // Each reached child compounds its bonus. For example, add values 0.5 and 1 give a
                // multiplier of 1.5 × 2 = 3.
                multi *= 1 + tempchild.add;
            }

            // In scene 2, facilities 1, 3 and 4 earn five times as much.
            if (GameConfigNew.CurSceneIndex == 2)
            {
                switch(_id)
                {
                    case 1:
                        multi *= 5;
                        break;
                    case 3:
                        multi *= 5;
                        break;
                    case 4:
                        multi *= 5;
                        break;
                    default:
                        break;
                }
                
            }
            
            
            facilityPriceV *= multi;

            // The price is truncated to an integer before the legendary bonuses for this facility
            // are applied.
            return GetLegendaryEarnTotal(new BigInteger(facilityPriceV),_id);
        }

        public static BigInteger GetOfflineMoney(long second)
        {
            // Offline income is the current total per-second earnings times the elapsed seconds,
            // with no cap.
            return SingletonBase<GameDataManager>.instance.GetTotalEarnTotalPerS() * second;
        }
        /// <summary>
        /// 建筑升级花费
        /// </summary>
        /// <param name="id">建筑建筑外键</param>
        /// <returns></returns>
        public static BigInteger BuildingPrice(int id)
        {
            BuildDomain item = SingletonBase<GameDataManager>.instance.GetBuildingDomainById(id);
            // dian is the number of child levels and sum is their total.
            int dian = item.childrenlevels.Count;
            int sum = 0;
            foreach (int lv in item.childrenlevels)
            {
                sum += lv;
            }
            // Computes 5^(dian/2 + 0.55) × sum^0.25 and rounds up. For example, two children at
            // level 1 give 12.12 × 1.19 ≈ 14.41, so 15, and ×85 makes 1275. A sum of 0 makes the
            // cost 0.
            double cost = System.Math.Pow(5, (dian / 2.0f) + 0.55) * System.Math.Pow(sum, 0.25);
            cost = System.Math.Ceiling(cost);
            BigInteger buildingCost = new BigInteger(cost * 85);
            // In scene 2, building 0 costs five times as much.
            if (GameConfigNew.CurSceneIndex == 2)
            {
                switch(id)
                {
                    case 0:
                        buildingCost *= 5;
                        break;
                    default:
                        break;
                }
            }
            
            // With the default id of -1, only bonuses marked "-1" and the bonus with id 1 apply.
            buildingCost = GetLegendaryEarnTotal(buildingCost);

            return buildingCost;
        }

        public static BigInteger BuildingLvUpCost(int id, int idx)
        {
            int lv = SingletonBase<GameDataManager>.instance.GetBuildingLvById(id, idx);
            // Computes round(17.65 × 1.3^(lv-1)) × 1.465^idx × 100. For example, lv 1 at idx 0
            // gives 18 × 1 × 100 = 1800.
            BigInteger buildingCost = new BigInteger(System.Math.Round(17.65 * System.Math.Pow(1.3, lv - 1)) * System.Math.Pow(1.465f, idx) * 100);

            LegendaryData tempdata = SingletonBase<GameConfigManager>.instance.GetLegendaryDataById(5);
            LegendaryDomain templengend = SingletonBase<GameDataManager>.instance.GetLegendaryDomainById(5);
            // Legendary 5 lowers the cost by valueBase × lv percent, rounded down.
            buildingCost -= buildingCost * tempdata.valueBase * templengend.lv / 100;

            return buildingCost;
        }

        /// <summary>
        /// 建筑队列数量
        /// </summary>
        /// <param name="lv"></param>
        /// <returns></returns>
        public static int BuildingQueueNum(int lv)
        {
            // Adds one slot every five levels: levels 1 to 5 give 5 slots and level 6 gives 6.
            return 5 + Mathf.FloorToInt((float)(lv - 1) / 5);
        }

        /// <summary>
        /// 建筑服务速度
        /// </summary>
        /// <param name="lv"></param>
        /// <returns></returns>
        public static float BuildingServiceSpeed(int lv)
        {
            // Adds 0.6 per level from a base of 10, with midpoints rounded away from zero. For
            // example, level 3 gives 11.2.
            float tempSpeed = (float)System.Math.Round(10 + (double)(lv - 1) * 0.6, 2, MidpointRounding.AwayFromZero);
            LegendaryData tempdata = SingletonBase<GameConfigManager>.instance.GetLegendaryDataById(4);
            LegendaryDomain templengend = SingletonBase<GameDataManager>.instance.GetLegendaryDomainById(4);
            // Legendary 4 raises the speed by valueBase × lv percent.
            return tempSpeed + (tempSpeed * tempdata.valueBase * templengend.lv / 100);
        }

        /// <summary>
        /// 把秒数转成时间文本
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string TimeFormat(long second)
        {
            string formatTime = "";
            // Convert.ToInt32 throws OverflowException for values outside the int range.
            System.TimeSpan t = new TimeSpan(0, 0, System.Convert.ToInt32(second));

            // TotalHours is used, so durations past a day show as a large hour count, not as days.
            if ((int)t.TotalHours > 0)
            {
                formatTime = (int)t.TotalHours + SingletonBase<TextManager>.instance.getString("text_673"); //小时
            }

            // Each part uses a localized unit text and is skipped when it is zero. With no hours,
            // the result begins with a space; an input of 0 gives an empty string.
            if (t.Minutes > 0)
            {
                formatTime = formatTime + " " + t.Minutes + SingletonBase<TextManager>.instance.getString("text_674"); //分钟
            }

            if (t.Seconds > 0)
            {
                formatTime = formatTime + " " + t.Seconds + SingletonBase<TextManager>.instance.getString("text_675"); //秒
            }

            return formatTime;

        }

        /// <summary>
        /// 把秒数转成时间文本
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string TimeFormatNoWord(long second)
        {
            string formatTime = "";
            System.TimeSpan t = new TimeSpan(0, 0, System.Convert.ToInt32(second));

            // Shows hh:mm:ss when there is at least one hour and mm:ss otherwise. For example,
            // 3725 gives "01:02:05", 65 gives "01:05" and 0 gives "00:00".
            if ((int)t.TotalHours > 0)
            {
                formatTime = string.Format("{0:D2}", (int)t.TotalHours) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Minutes) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Seconds);
            }
            else if (t.Minutes > 0)
            {
                formatTime = string.Format("{0:D2}", t.Minutes) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Seconds);
            }
            else if (t.Seconds > 0)
            {
                formatTime = string.Format("{0:D2}", 0) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Seconds);
            }
            else
            {
                formatTime = string.Format("{0:D2}", 0) + ":";
                formatTime = formatTime + string.Format("{0:D2}", 0);
            }

            return formatTime;

        }

        /// <summary>
        /// 把秒数转成时间文本(不要时分秒)
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string TimeFormatNoWord(int second)
        {
            // Has the same body as the long overload; Convert.ToInt32 leaves an int unchanged.
            string formatTime = "";
            System.TimeSpan t = new TimeSpan(0, 0, System.Convert.ToInt32(second));

            if ((int)t.TotalHours > 0)
            {
                formatTime = string.Format("{0:D2}", (int)t.TotalHours) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Minutes) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Seconds);
            }
            else if (t.Minutes > 0)
            {
                formatTime = string.Format("{0:D2}", t.Minutes) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Seconds);
            }
            else if (t.Seconds > 0)
            {
                formatTime = string.Format("{0:D2}", 0) + ":";
                formatTime = formatTime + string.Format("{0:D2}", t.Seconds);
            }
            else
            {
                formatTime = string.Format("{0:D2}", 0) + ":";
                formatTime = formatTime + string.Format("{0:D2}", 0);
            }

            return formatTime;

        }

        /// <summary>
        /// 把秒数转成时间文本
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string TimeFormatColor(long second,string colorHex)
        {
            string formatTime = "";
            System.TimeSpan t = new TimeSpan(0, 0, System.Convert.ToInt32(second));

            // colorHex is inserted unchanged into a Unity rich-text color tag, which wraps each
            // number but not the unit text.
            string colorLab = "<color=" + colorHex + ">";
            if (t.Hours > 0)
            {
                formatTime = colorLab + t.Hours + "</color>" + SingletonBase<TextManager>.instance.getString("text_673"); //小时
            }

            if (t.Minutes > 0)
            {
                formatTime = formatTime + " " + colorLab + t.Minutes + "</color>" + SingletonBase<TextManager>.instance.getString("text_674"); //分钟
            }

            if (t.Seconds > 0)
            {
                formatTime = formatTime + " " + colorLab + t.Seconds + "</color>" + SingletonBase<TextManager>.instance.getString("text_675"); //秒
            }

            return formatTime;

        }

        /// <summary>
        /// 获取当前时间戳。
        /// </summary>
        /// <param name="inSeconds">如果设置为true，则获取10位的时间戳，否则返回13位的时间戳。</param>
        /// <returns></returns>
        public static long GetTimeStamp(bool inSeconds = true)
        {
            // Measures time elapsed since the Unix epoch in UTC.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long timedTemp;
            if (inSeconds)
            {
                // Convert.ToInt64 rounds the fractional seconds to the nearest whole number
                // instead of truncating them.
                timedTemp = Convert.ToInt64(ts.TotalSeconds);
            }
            else
            {
                timedTemp = Convert.ToInt64(ts.TotalMilliseconds);
            }

            return timedTemp;
        }

        public static BigInteger Lerp(BigInteger a, BigInteger b, float t)
        {
            BigInteger temp = 0;
            // t is clamped to the range 0 to 1. At 1 or above, b is returned exactly.
            if (Mathf.Clamp01(t) >= 1)
            {
                temp = b;
            }
            else
            {
                // t is scaled to steps of 1/10000 so that the blend stays in integers. For
                // example, a = 100, b = 200 and t = 0.25 give (1000000 + 250000) / 10000 = 125.
                int tInt = (int)(Mathf.Clamp01(t) * 10000);
                temp = a * 10000 + (b - a) * tInt;
                temp /= 10000;
            }
            return temp;
        }

        public static string serializeNumber(string currency)
        {
            // BigInteger.Parse throws when the text is not an integer.
            return serializeNumber(BigInteger.Parse(currency));
        }
        public static string serializeNumber(BigInteger currency)
        {
            int bigCount = 0;//大于1000的倍数
            string text = currency.ToString();
            // The initial guess for the unit is the digit count divided by 3.
            bigCount = text.Length / 3;

            float scaled;
            if (bigCount > 1)
            {
                // Divides by 1000^(bigCount-1) in BigInteger and then by 1000 as a float. For
                // example, 1234567 has 7 digits, so bigCount is 2 and scaled is 1234 / 1000 =
                // 1.234.
                scaled = (float)(currency / (BigInteger)System.Math.Pow(1000, bigCount - 1)) / 1000;
            }
            else
            {
                // For bigCount 0 or 1, the division is done directly as a float. For example, 999
                // gives 0.999.
                scaled = (float)currency / (int)System.Math.Pow(1000, bigCount);
            }

            // Moves up one unit while scaled is above 500, up to unit 30.
            while (scaled > 500)
            {
                if (bigCount >= 30)
                {
                    break;
                }
                bigCount++;
                scaled /= 1000;
            }

            // Moves down when the guess overshot. For example, 0.999 at unit 1 becomes 999 at unit
            // 0, and 750000 becomes 750 at unit 1.
            while (scaled > 0 && scaled < 1 && bigCount > 0)
            {
                bigCount--;
                scaled *= 1000;
            }

            if (bigCount == 0)
            {
                text = ((int)scaled).ToString();
            }
            else
            {
                // Rounds to two decimals and appends the name of the MoneyUnit member. For
                // example, 1234567 becomes 1.23 followed by the name of unit 2.
                text = ((float)System.Decimal.Round((decimal)scaled, 2)).ToString() + ((MoneyUnit)bigCount).ToString();
            }

            return text;
        }

        public static bool isGuideRuning(bool isForcer = false)
        {
            // The guide never counts as running in scene 2.
            if (GameConfigNew.CurSceneIndex == 2)
            {
                return false;
            }
            if (isForcer)
            {
                // In forced mode, step values of -1 and -2 and steps of 100 or more do not count.
                return SingletonBase<GameDataManager>.instance.Domain.guideStepId != -1 && 
                    SingletonBase<GameDataManager>.instance.Domain.guideStepId != -2 &&
                    SingletonBase<GameDataManager>.instance.Domain.guideStepId < 100;//100以后都是解锁引导。
            }
            else
            {
                // Without forced mode, every step except -2 counts as running, including -1.
                return SingletonBase<GameDataManager>.instance.Domain.guideStepId != -2;
            }
         
        }
        public static bool isStation(int id)
        {
            // Station ids are the listed ids plus 21 through 32. Stations 19 and 20 belong to none
            // of the bus, train, ship or plane groups.
            return id == 1 || 
                id == 4 || 
                id == 6 || 
                id == 8 || 
                id == 11 || 
                id == 13 || 
                id == 17 || 
                id == 18 || 
                id == 19 || 
                id == 20 ||
                (id >= 21 && id <= 32);
        }

        public static bool isBus(int id)
        {
            return id == 1 || id == 6 || id == 27 || id == 28 || id == 29;
        }

        public static bool isTrain(int id)
        {
            return id == 4 || id == 8 || id == 24 || id == 25 || id == 26;
        }

        public static bool isShip(int id)
        {
            return id == 17 || id == 18 || id == 30 || id == 31 || id == 32;
        }

        public static bool isPlane(int id)
        {
            return id == 13 || id == 11 || id == 21 || id == 22 || id == 23;
        }

        /// <summary>
        /// Maps a member of a transport group to its group's first id. Ids in no group, including
        /// stations 19 and 20, give -1.
        /// </summary>
        public static int GetFacilityFirstID(int id)
        {
            if (isBus(id))
            {
                return GetBusFirstID();
            }else if (isTrain(id))
            {
                return GetTrainFirstID();
            }
            else if (isShip(id))
            {
                return GetShipFirstID();
            }else if (isPlane(id))
            {
                return GetPlaneFirstID();
            }
            else
            {
                return -1;
            }
        }

        public static int GetBusFirstID()
        {
            return 1;
        }

        public static int GetTrainFirstID()
        {
            return 4;
        }

        public static int GetShipFirstID()
        {
            return 17;
        }

        public static int GetPlaneFirstID()
        {
            return 13;
        }

        public static bool IsFirstID(int id)
        {
            return isStation(id) && (id == GetBusFirstID() || id == GetTrainFirstID() || id == GetShipFirstID() || id == GetPlaneFirstID());
        }

        public static bool IsCanUnlockFacility(int id)
        {
            // Every non-station passes. Among stations, only the first two ids of each group's
            // list (1, 6, 4, 8, 17, 18, 13, 11) and stations 19 and 20 pass.
            return !isStation(id) ||
                id == GetBusFirstID() || 
                id == GetTrainFirstID() || 
                id == GetShipFirstID() || 
                id == GetPlaneFirstID() || 
                id == 19 || 
                id == 20 || 
                id == 6 || 
                id == 8 || 
                id == 11 || 
                id == 18;
        }

        public static bool IsConfigContain(int id)
        {
            // Scans the configured facilities in order until one has a matching id.
            FacilityData[] fds = SingletonBase<GameConfigManager>.instance.Config.FacilityConfig;
            for (int i = 0; i < fds.Length; i++)
            {
                if (fds[i].id == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new array on each call, in the same order as the matching group check.
        /// </summary>
        public static int[] GetBusIDs()
        {
            return new int[] { 1, 6, 27, 28, 29 };
        }

        public static int[] GetTrainIDs()
        {
            return new int[] { 4, 8, 24, 25, 26 };
        }

        public static int[] GetShipIDs()
        {
            return new int[] { 17, 18, 30, 31, 32 };
        }

        public static int[] GetPlaneIDs()
        {
            return new int[] { 13, 11, 21, 22, 23 };
        }




        public static FacilityData GetPrevConfig(int id)
        {
            // Uses id - 1 as an array index, so it relies on config positions matching ids.
            int prevId = id - 1;
            if (GameConfigNew.CurSceneIndex == 1)
            {
                return SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[prevId];
            }

            // Outside scene 1, the search goes back past stations that are not first in their
            // group. For example, if the entry at index 6 has id 6, a non-first bus station, the
            // search moves on to index 5.
            FacilityData fd = SingletonBase<GameConfigManager>.instance.Config.FacilityConfig[prevId];
            if (!IsFirstID(fd.id) && isStation(fd.id))
            {
                return GetPrevConfig(prevId);
            }

            return fd;
        }

        /// <summary>
        /// 需要添加传说收益
        /// </summary>
        /// <param name="earn"></param>
        /// <returns></returns>
        public static BigInteger GetLegendaryEarn(BigInteger earn, int id)
        {
            LegendaryData tempdata = SingletonBase<GameConfigManager>.instance.GetLegendaryDataById(id);
            LegendaryDomain templengend = SingletonBase<GameDataManager>.instance.GetLegendaryDomainById(id);
            // Adds valueBase × lv percent, rounded down. For example, 1000 with valueBase 5 at lv
            // 2 becomes 1100.
            earn += earn * tempdata.valueBase * templengend.lv / 100;
            return earn;
        }

        /// <summary>
        /// 需要添加传说收益总和
        /// </summary>
        /// <param name="earn"></param>
        /// <returns></returns>
        public static BigInteger GetLegendaryEarnTotal(BigInteger earn,int id = -1)
        {
            // In scene 2, every member of a transport group looks up the bonuses of the group's
            // first id.
            id = ProcessTransportID(id);
            // Finds bonuses whose mark equals the id as text. Each one compounds on the previous
            // result, so two 10% bonuses turn 1000 into 1100 and then 1210.
            List<LegendaryData> ldl = SingletonBase<GameConfigManager>.instance.GetLegendaryDataByMark(id.ToString()).ToList();
            for (int i = 0; i < ldl.Count;i++)
            {
                LegendaryData tempdata = ldl[i];
                earn = GetLegendaryEarn(earn, tempdata.id);
            }
            // The bonus with id 1 is applied last, on top of all the matched bonuses.
            earn = GetLegendaryEarn(earn, 1);//增加了总收益
            return earn;
        }


        private static int ProcessTransportID(int id)
        {
            // Outside scene 2, ids are returned unchanged.
            if(GameConfigNew.CurSceneIndex == 2)
            {
                if(isBus(id))
                {
                    return Global.GetBusFirstID();
                }
                else if (isTrain(id))
                {
                    return Global.GetTrainFirstID();
                }
                else if (isShip(id))
                {
                    return Global.GetShipFirstID();
                }
                else if (isPlane(id))
                {
                    return Global.GetPlaneFirstID();
                }
            }
            return id;
        }

        public static int GetTimeLimitedTargetValue(int id,int valueBase)
        {
            // The id is ignored and the base value is returned as it is.
            return valueBase;
        }

        public static BigInteger GetTimeLimitedAward(int id,int awardBase)
        {
            // The base award is widened to BigInteger without change.
            return awardBase;
        }

        public static void SafeDestroyGo(GameObject gameObject)
        {
            // Unity's overloaded null check also treats an already destroyed object as null, so
            // passing one in does nothing.
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
        public static int testID = 0;
        /// <summary>
        /// This is the per-level growth factor used by FacilityLvUpCost.
        /// </summary>
        private static float facilityLvUpCostScale = 1.0215f;
        /// <summary>
        /// Holds FacilityPrice's running value between steps.
        /// </summary>
        private static double facilityPriceV;
    }
}
