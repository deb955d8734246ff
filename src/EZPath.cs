/*
 * Scene-wide singleton that finds the TargetGroupManager on first use and looks up target groups
 * by enum value or by enum name.
 */
using UnityEngine;
using System.Collections.Generic;
using MelroNia;

/// <summary>
/// 寻路组件EZPath功能扩展
/// </summary>
public class EZPath : EZSingletonMono<EZPath>
{
    public TargetGroupManager targetGroupMgr;
    public TargetGroupManager TargetGroupMgr
    {
        get
        {
            // Uses Unity's object check, so a destroyed manager is searched for again.
            if (!targetGroupMgr)
            {
                targetGroupMgr = GameObject.FindObjectOfType<TargetGroupManager>();
            }
            return targetGroupMgr;
        }
    }

    public TargetGroupBase GetTargetGroup(TargetEnum targetEnum) { return TargetGroupMgr.TargetGroupDic[targetEnum]; }
    public TargetGroupBase GetTargetGroup(string enumStr) { return TargetGroupMgr.TargetGroupDic[StringToTargetEnum(enumStr)]; }
    public TargetEnum StringToTargetEnum(string enumStr)
    {
        TargetEnum targetEnum = TargetEnum.None;
        try
        {
            // Enum.Parse is case-sensitive; on failure the message is logged and None is returned,
            // which GetTargetGroup(string) then looks up as a key.
            targetEnum = (TargetEnum)System.Enum.Parse(typeof(TargetEnum), enumStr);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        return targetEnum;
    }

    public Dictionary<int, EZAILerp> AIDic;






}
