/*
 * Destroys its GameObject destroyAfterTime seconds after Start, or after a Kdestroy call, provided
 * canRemove is still true at that point.
 */
using System;
using PassengerTransportTycoon;
using UnityEngine;
using Random = System.Random;

public class KAutoDestroy : MonoBehaviour {

    public float destroyAfterTime = 1f;
    [HideInInspector]
    public bool canRemove = true;
    void Start()
    {
        // 在一定时间之后销毁自身这个对象
        if(canRemove)
            Destroy(gameObject, destroyAfterTime);
    }

    public void Kdestroy()
    {
        if (canRemove)
            Destroy(gameObject, destroyAfterTime);
    }
}
