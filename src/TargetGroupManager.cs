/*
 * Builds a lookup from target type to waypoint group by walking the hierarchy under this object on
 * Start. Recursion only enters children without a TargetGroupBase, so groups nested inside a group
 * are not registered. Groups inactive in the hierarchy are skipped, and a second group with the
 * same type is logged as an error and ignored. DefaultExecutionOrder 90 runs its Start after
 * scripts with lower order values.
 */
using System.Collections.Generic;
using MelroNia;
using UnityEngine;

// TargetGroup
[DefaultExecutionOrder(90)]
public class TargetGroupManager : MonoBehaviour
{
    [HideInInspector][System.NonSerialized]
    public Dictionary<TargetEnum, TargetGroupBase> TargetGroupDic = new Dictionary<TargetEnum, TargetGroupBase>();

    private Transform _transform;

    private void Start()
    {
        _transform = transform;

        InitTargetGroup(_transform);
    }

    // 用于动态创建 AI 时，可动态添加 TargetGroup 节点
    public void InitTargetGroup(Transform trans)
    {
        // Can be called again with a new subtree; types already registered then log the duplicate
        // error instead of replacing.
        int childCount = trans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = trans.GetChild(i);
            TargetGroupBase targetGroup = child.GetComponent<TargetGroupBase>();
            if (targetGroup)
            {
                if (targetGroup.gameObject.activeInHierarchy)
                {
                    if (TargetGroupDic.ContainsKey(targetGroup.TargetType))
                    {
                        Debug.LogError("ERROR：InitTargetGroup() 重复包含路点组名称：" + targetGroup.TargetType);
                    }
                    else
                    {
                        TargetGroupDic.Add(targetGroup.TargetType, targetGroup);
                    }
                }
            }
            else
            {
                InitTargetGroup(child);
            }
        }
    }

    /// <summary>
    /// Unlike InitTargetGroup, Dictionary.Add throws on a type that is already present.
    /// </summary>
    public void AddTargetGroup(TargetGroupBase targetGroup)
    {
        TargetGroupDic.Add(targetGroup.TargetType, targetGroup);
    }

    public void RemoveTargetGroup(TargetGroupBase targetGroup)
    {
        // Removes by type, so it drops whichever group is registered under that type.
        TargetGroupDic.Remove(targetGroup.TargetType);
    }
}
