/*
 * Hooks this waypoint's reach event so that any AI arriving here has its rotation direction
 * reversed.
 */
using UnityEngine;

public class LinkRotateDisable : MonoBehaviour
{
    private void Start()
    {
        GetComponent<TargetPointBase>().OnReachedAction = DisableRotate;
    }

    private void DisableRotate(MelroNia.EZAILerp ai)
    {
        ai.ReverseRotateDirection();
    }
}
