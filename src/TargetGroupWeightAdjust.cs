/*
 * Keeps a group's Weight equal to its starting weight plus the ConnectWeights entry of each
 * ConnectObjects entry that is active in the hierarchy, recomputed every 100th frame. Example: a
 * base of 2 with two active objects weighted 1 and 3 gives 6.
 */
using System.Collections.Generic;
using MelroNia;
using UnityEngine;

// 给 TargetGroupBase 加该脚本，实现：附属对象开关时，调整权重
public class TargetGroupWeightAdjust : MonoBehaviour
{
    [Tooltip("关联对象：如果对应对象为显示状态，则加上 PlusWeights 中对应位置的权重。注意，这里是累加的")]
    public List<GameObject> ConnectObjects = new List<GameObject>();
    public List<float> ConnectWeights = new List<float>();

    private TargetGroupBase targetGroupBase;
    private float originWeight;
    private float totalWeight;
    private int connectCount;

    private void Start()
    {
        targetGroupBase = GetComponent<TargetGroupBase>();
        originWeight = targetGroupBase.Weight;
        // The count is captured once here, so ConnectWeights needs at least as many entries, and
        // later list changes are ignored.
        connectCount = ConnectObjects.Count;
    }

    private void Update()
    {
        if (Time.frameCount % 100 == 0)
        {
            totalWeight = originWeight;
            for (int i = 0; i < connectCount; i++)
            {
                if (ConnectObjects[i].activeInHierarchy)
                {
                    totalWeight += ConnectWeights[i];
                }
            }

            targetGroupBase.Weight = totalWeight;
        }
    }
}
