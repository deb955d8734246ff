/*
 * Component whose Start and selected-gizmo hooks are empty, so it adds no behaviour.
 */
using UnityEngine;

public class BoxBlank : MonoBehaviour
{
    void Start()
    {
        
    }
    

    void OnDrawGizmosSelected()
    {
    }

   
}
