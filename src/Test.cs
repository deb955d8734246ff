/*
 * Logs the name of every collider hit by a ray cast from the main camera through each tap
 * position, after subscribing to the input controller's tap event in Start.
 */
using UnityEngine;
using Core.Input;

public class Test : MonoBehaviour
{
    protected Camera cachedCamera;
    // Start is called before the first frame update
    void Start()
    {
        Core.Utilities.Singleton<Core.Input.InputController>.instance.tapped += OnTapped;
        cachedCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }
    void OnDestroy()
    {
        if (Core.Utilities.Singleton<Core.Input.InputController>.instanceExists)
            Core.Utilities.Singleton<Core.Input.InputController>.instance.tapped -= OnTapped;
    }
    protected virtual void OnTapped(PointerActionInfo pointer)
    {
        var ray = cachedCamera.ScreenPointToRay(pointer.currentPosition);
        var hits = Physics.RaycastAll(ray);
        foreach (var hit in hits)
        {
            Debug.Log(hit.collider.gameObject.name);
        }
    }

}
