/*
 * The camera's rig. It looks at lookPosition, a point on floorPlane, from zoomDist away along its
 * own forward direction, which the scene sets and the rig never turns; Awake takes the look
 * position and distance from where the scene put the rig. PanTo and PanCamera move the look
 * position at once and end any tracking (a drag takes over). SmoothTo tracks a target: each frame
 * the look position closes speed times the frame time of its gap to the floor point in line with
 * the target, until the rig faces it.
 */
using UnityEngine;

namespace Core.Camera
{
    public class CameraRig : MonoBehaviour
    {
        /// <summary>
        /// Under this distance from the tracked point the rig jumps there and stops tracking.
        /// </summary>
        private const float k_ArriveDistance = 0.01f;

        /// <summary>
        /// The camera that views the world; the one on the rig or under it when not set.
        /// </summary>
        public UnityEngine.Camera cachedCamera;
        public UnityEngine.Camera UICamera;
        public float floorHeight;
        /// <summary>
        /// The limits of zoomDist.
        /// </summary>
        public float nearestZoom = 10f;
        public float furthestZoom = 200f;

        private bool m_Tracking;
        private Vector3 m_TrackPosition;
        private float m_TrackSpeed;

        public Vector3 lookPosition { get; private set; }

        /// <summary>
        /// The distance from the rig to lookPosition, within nearestZoom..furthestZoom once set.
        /// </summary>
        public float zoomDist { get; private set; }

        /// <summary>
        /// The distance last asked of SetZoom, before the limits.
        /// </summary>
        public float rawZoomDist { get; private set; }

        public Plane floorPlane { get; private set; }

        private void Awake()
        {
            if (cachedCamera == null)
                cachedCamera = GetComponentInChildren<UnityEngine.Camera>();
            floorPlane = new Plane(Vector3.up, new Vector3(0f, floorHeight, 0f));

            var ray = new Ray(transform.position, transform.forward);
            float dist;
            if (!floorPlane.Raycast(ray, out dist))
                dist = 0f;
            zoomDist = rawZoomDist = dist;
            lookPosition = ray.GetPoint(dist);
        }

        private void Update()
        {
            if (!m_Tracking)
                return;
            var gap = m_TrackPosition - lookPosition;
            var step = Mathf.Clamp01(m_TrackSpeed * Time.deltaTime);
            if (gap.magnitude * (1f - step) < k_ArriveDistance)
            {
                PanTo(m_TrackPosition);
            }
            else
            {
                MoveTo(lookPosition + gap * step);
            }
        }

        public void PanTo(Vector3 position)
        {
            m_Tracking = false;
            MoveTo(position);
        }

        private void MoveTo(Vector3 position)
        {
            lookPosition = position;
            transform.position = position - transform.forward * zoomDist;
        }

        public void PanCamera(Vector3 panAmount)
        {
            PanTo(lookPosition + panAmount);
        }

        /// <summary>
        /// Moves over the next frames until target lies straight ahead of the rig.
        /// </summary>
        public void SmoothTo(Vector3 target, float speed)
        {
            // The floor point that the line through target along the view direction crosses.
            var forward = transform.forward;
            var along = Vector3.Dot(floorPlane.normal, forward);
            m_TrackPosition = Mathf.Abs(along) < 1E-05f
                ? target
                : target - forward * ((Vector3.Dot(floorPlane.normal, target) + floorPlane.distance) / along);
            m_TrackSpeed = speed;
            m_Tracking = true;
        }

        public void StopTracking()
        {
            m_Tracking = false;
        }

        public void SetZoom(float newZoom)
        {
            rawZoomDist = newZoom;
            zoomDist = Mathf.Clamp(newZoom, nearestZoom, furthestZoom);
            PanTo(lookPosition);
        }
    }
}
