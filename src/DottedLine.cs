using UnityEngine;

public class DottedLine : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnDrawGizmos()
    {
        GetComponentInChildren<MeshRenderer>().sharedMaterial.mainTextureScale = new Vector2(Mathf.Ceil(transform.lossyScale.x / 3), transform.lossyScale.z);
    }
}
