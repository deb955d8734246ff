// Stands in for the Unity engine: Gizmos, the editor's scene-view drawing (there is no scene view here: nothing is drawn).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
