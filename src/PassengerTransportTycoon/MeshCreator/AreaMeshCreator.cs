/*
 * Picks random spots in a node's area; only size.x and size.z count, so points lie on the node's
 * own horizontal plane, turned by its rotation.
 */
using UnityEngine;

namespace PassengerTransportTycoon.MeshCreator
{
    /// <summary>
    /// 节点的区域: 以自身位置为中心, size 为大小的矩形 (随自身旋转)
    /// </summary>
    public class AreaMeshCreator : MonoBehaviour
    {
        public Vector3 size = Vector3.one;

        public Vector3 GetRandomPointInside()
        {
            Vector3 offset = new Vector3(Random.Range(-0.5f, 0.5f) * size.x, 0, Random.Range(-0.5f, 0.5f) * size.z);
            return transform.position + transform.rotation * offset;
        }
    }
}
