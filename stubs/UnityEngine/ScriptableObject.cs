// Stands in for the Unity engine: ScriptableObject, a data object that lives outside scenes.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
