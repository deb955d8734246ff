// Stands in for the Unity engine: Camera, with one plain projection from its transform and the screen size, and Canvas.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Enabled cameras on active objects, in the order they were enabled.
        static readonly List<Camera> s_Enabled = new List<Camera>();

        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;

        // The first enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                s_Enabled.RemoveAll(c => c == null);
                foreach (Camera camera in s_Enabled)
                {
                    if (camera.gameObject.tag == "MainCamera")
                        return camera;
                }
                return null;
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

        // Half the view's height in world units.
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        // The vertical view angle in degrees.
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Half the view's height at distance 1 (perspective) or at any distance (orthographic).
        float HalfHeight(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : distance * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);
        }

        // Viewport (0..1 across the screen, z = distance in front of the camera) from a world point.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2f * half * aspect), 0.5f + local.y / (2f * half), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2f * half * aspect, (position.y / Screen.height - 0.5f) * 2f * half, position.z);
            return transform.position + transform.rotation * local;
        }

        // From the near plane, away from the camera (orthographic: along its forward).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(origin, m_Orthographic ? transform.forward : origin - transform.position);
        }

        internal override void StandInEnable() { s_Enabled.Add(this); }

        internal override void StandInDisable() { s_Enabled.Remove(this); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] Camera m_Camera;

        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
    }
}
