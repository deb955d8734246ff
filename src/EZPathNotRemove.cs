using UnityEngine;

/// <summary>
/// 因为内存优化需要，所以加载场景之后会把 MeshRender 和 MeshCollider 全部移除
/// 给所要保留的对象挂载该脚本，标识为它不能被移除
/// </summary>
public class EZPathNotRemove : MonoBehaviour
{
    
}
