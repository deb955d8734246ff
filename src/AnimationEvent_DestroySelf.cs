/*
 * Returns a pooled effect to EZPool when Recycle is called. The animator is stopped and the object
 * is moved under its pool parent, which is looked up by the object's name with "(Clone)" removed.
 */
using MelroNia;
using UnityEngine;

public class AnimationEvent_DestroySelf : MonoBehaviour
{
    string EffectName;
    Animator animtor;
    GameObject go;
    void Start()
    {
        animtor = GetComponent<Animator>();
        go = gameObject;
        EffectName = go.name.Replace("(Clone)", "");
    }

    public void Recycle()
    {
        this.animtor.enabled = false;
        this.go.transform.SetParent(EZPool.Instance.PooledObectsParent[EffectName], false);
        EZPool.Instance.Destory(this.go);
    }
}
