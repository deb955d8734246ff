/*
 * Data-only component holding flags and the next target groups for a must-pass segment; it
 * contains no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using MelroNia;

/// <summary>
/// 用于点与点片段，如果此片段指向需要获得的点，则每隔5s后，开始生成奖励
/// </summary>
public class LinkGroupMustPass : MonoBehaviour
{
    public bool DependOnNext = true;//是否需要根据Next的指向来开始生成奖励（有时next不归属于自己）
    //帮助判断 AI 是否处于关键点
    public MustPassPhaseEnum MustPassPhase = MustPassPhaseEnum.Middle;
    public List<TargetGroupBase> NextTargetGroupList = new List<TargetGroupBase>();
}
