/*
 * When Remove is set, Awake walks the object's children and destroys their MeshRenderer and
 * MeshCollider components, skipping any child marked with EZPathNotRemove together with everything
 * below it.
 */
using UnityEngine;
/// <summary>
/// 移除MeshRender速度会快很多
/// </summary>
public class EZPathRemoveMeshRender : MonoBehaviour
{
    public bool Remove;
    Transform tmpTr;
    MeshRenderer tmpMeshRenderer;
    MeshCollider tmpMeshRCollider;

    void Awake()
    {
        if (Remove)
        {
            RemoveMeshRender(this.transform);
        }
    }

    /// <summary>
    ///移除MeshRender速度会快很多
    /// </summary>
    /// <param name="tr"></param>
    void RemoveMeshRender(Transform tr)
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            tmpTr = tr.GetChild(i);
            if (!tmpTr.GetComponent<EZPathNotRemove>())
            {
                tmpMeshRenderer = tmpTr.GetComponent<MeshRenderer>();
                tmpMeshRCollider = tmpTr.GetComponent<MeshCollider>();
                if (tmpMeshRenderer)
                {
                    Destroy(tmpMeshRenderer);
                }
                if (tmpMeshRCollider)
                {
                    Destroy(tmpMeshRCollider);
                }
                // Destroy is deferred, so these references are still set after the calls above;
                // recursion only descends into children that had neither component, leaving the
                // descendants of a stripped child as they are.
                if (tmpMeshRenderer == null && tmpMeshRCollider == null)
                {
                    RemoveMeshRender(tmpTr);
                }
            }
        }
    }
}
