/*
 * The input scheme for mouse and keyboard (and touch, through InputController): drags and the
 * wheel move cameraRig, the arrow keys pan it. The wheel changes the orthographic size within
 * Config's camera sizes, or the zoom distance of a perspective camera. A zoom distance pinched
 * past the rig's limits eases back to them in DecayZoom.
 */
using Core.Camera;
using PassengerTransportTycoon;
using UnityEngine;

namespace Core.Input
{
    public abstract class KeyboardMouseInput : InputScheme
    {
        public CameraRig cameraRig;

        /// <summary>
        /// World units per second that an arrow key pans.
        /// </summary>
        public float keyboardPanSpeed = 20f;

        /// <summary>
        /// One step of the wheel zooms by this factor.
        /// </summary>
        public float wheelZoomFactor = 1.1f;

        /// <summary>
        /// The share per second of the gap between rawZoomDist and zoomDist that DecayZoom closes.
        /// </summary>
        public float zoomDecaySpeed = 5f;

        protected virtual void OnEnable()
        {
            if (!InputController.instanceExists)
                return;
            InputController.instance.dragged += OnDrag;
            InputController.instance.spunWheel += OnWheel;
        }

        protected virtual void OnDisable()
        {
            if (!InputController.instanceExists)
                return;
            InputController.instance.dragged -= OnDrag;
            InputController.instance.spunWheel -= OnWheel;
        }

        protected virtual void Update()
        {
            if (cameraRig != null)
            {
                DoKeyboardPan();
                DecayZoom();
            }
        }

        protected abstract void OnDrag(PointerActionInfo pointer);

        protected virtual void OnWheel(WheelInfo wheel)
        {
            if (cameraRig == null || wheel.startedOverUI)
                return;

            var factor = Mathf.Pow(wheelZoomFactor, wheel.zoomAmount);
            var camera = cameraRig.cachedCamera;
            if (camera.orthographic)
            {
                // As with a pinch, the orthographic size stays put while the guide runs.
                if (Global.isGuideRuning())
                    return;
                camera.orthographicSize = Mathf.Clamp(camera.orthographicSize / factor,
                    Config.Min_Camera_Size, Config.Max_Camera_Size);
                cameraRig.UICamera.orthographicSize = camera.orthographicSize;
                return;
            }

            cameraRig.SetZoom(cameraRig.rawZoomDist / factor);
        }

        protected void DoKeyboardPan()
        {
            // The keys pan along the floor: up and down along the view's direction, left and
            // right across it.
            var normal = cameraRig.floorPlane.normal;
            var forward = cameraRig.transform.forward;
            forward = Vector3.Normalize(forward - Vector3.Project(forward, normal));
            var right = Vector3.Cross(normal, forward);

            var pan = Vector3.zero;
            if (UnityEngine.Input.GetKey(KeyCode.UpArrow))
                pan = pan + forward;
            if (UnityEngine.Input.GetKey(KeyCode.DownArrow))
                pan = pan - forward;
            if (UnityEngine.Input.GetKey(KeyCode.RightArrow))
                pan = pan + right;
            if (UnityEngine.Input.GetKey(KeyCode.LeftArrow))
                pan = pan - right;

            if (pan.magnitude > 0f)
            {
                cameraRig.StopTracking();
                cameraRig.PanCamera(pan * (keyboardPanSpeed * Time.deltaTime));
            }
        }

        protected void DecayZoom()
        {
            var raw = cameraRig.rawZoomDist;
            var zoom = cameraRig.zoomDist;
            if (raw == zoom)
                return;
            cameraRig.SetZoom(Mathf.Abs(raw - zoom) < 0.01f
                ? zoom
                : Mathf.Lerp(raw, zoom, zoomDecaySpeed * Time.deltaTime));
        }
    }
}
