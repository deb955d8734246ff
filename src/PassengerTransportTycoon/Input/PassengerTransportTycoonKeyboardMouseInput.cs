/*
 * Turns mouse, touch and wheel events from the InputController singleton into camera-rig movement.
 * Drags pan the rig so the floor point under the pointer follows it, and pinches change the
 * orthographic size or the zoom distance. OnDrag keeps the pointer it panned with in m_Pointer,
 * OnRelease turns that into m_Flick, and Update replays the pointer through OnDrag each frame
 * until its velocity dies away. Handlers are added in OnEnable and removed in OnDisable, in both
 * cases only when the controller exists.
 */
using Core.Input;
using UnityEngine;

namespace PassengerTransportTycoon.Input
{
    public class PassengerTransportTycoonKeyboardMouseInput : KeyboardMouseInput
    {
        /// <summary>
        /// The flick velocity is multiplied by this every frame. At 0.8, a velocity of 10 falls
        /// below the 0.1 cutoff after 21 frames.
        /// </summary>
        private const float k_FlickFactor = 0.8f;

        /// <summary>
        /// Holds the pointer from the last drag that hit the floor at both positions. It is null
        /// after a drag that did not pan, which keeps OnRelease from starting a flick.
        /// </summary>
        protected PointerActionInfo m_Pointer;

        /// <summary>
        /// Set by OnRelease and kept on by Update while the flick velocity stays above 0.1; every
        /// OnDrag clears it first.
        /// </summary>
        protected bool m_Flick;

        public override bool shouldActivate
        {
            get { return true; }
        }

        protected override void OnEnable()
        {

            if (Core.Utilities.Singleton<InputController>.instanceExists)
            {
                var inputController = Core.Utilities.Singleton<InputController>.instance;
                inputController.spunWheel += OnWheel;
                inputController.dragged += OnDrag;
                inputController.released += OnRelease;
                inputController.pinched += OnPinch;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            if (!Core.Utilities.Singleton<InputController>.instanceExists)
                return;
            
            var inputController = Core.Utilities.Singleton<InputController>.instance;
            inputController.spunWheel -= OnWheel;
            inputController.dragged -= OnDrag;
            inputController.released -= OnRelease;
            inputController.pinched -= OnPinch;
        }
        
        /// <summary>
        /// Only a drag that actually moved the camera, so that m_Pointer is still set, becomes a
        /// flick.
        /// </summary>
        protected virtual void OnRelease(PointerActionInfo pointer)
        {
            if (m_Pointer != null)
            {
                m_Flick = true;
            }
        }

        protected virtual void OnPinch(PinchInfo pinch)
        {
            // A pinch is ignored if either finger began over UI.
            if (cameraRig!=null && !pinch.touch1.startedOverUI && !pinch.touch2.startedOverUI)
                DoPinchZoom(pinch);
        }

        protected void DoPinchZoom(PinchInfo pinch)
        {
            // Orthographic cameras zoom by scaling orthographicSize, and do nothing while
            // Global.isGuideRuning() returns true.
            if (cameraRig.cachedCamera.orthographic)
            {
                if (Global.isGuideRuning())
                {
                    return;
                }
                var mag1 = (pinch.touch1.currentPosition - pinch.touch2.currentPosition).magnitude;
                var mag2 = (pinch.touch1.previousPosition - pinch.touch2.previousPosition).magnitude;
                // This is the previous finger spread divided by the current one. Fingers going
                // from 100 to 200 pixels apart give 0.5 and halve the size (zoom in); going from
                // 200 to 100 gives 2 and doubles it.
                var sizeScale = mag2 / mag1;
                
                var size = cameraRig.cachedCamera.orthographicSize;
                size *= sizeScale;

                cameraRig.cachedCamera.orthographicSize = Mathf.Clamp(size,
                    Config.Min_Camera_Size,
                    Config.Max_Camera_Size);
                
                // The UI camera copies the clamped size so both cameras match. PanTo then
                // re-applies the current look position at the new size.
                cameraRig.UICamera.orthographicSize = cameraRig.cachedCamera.orthographicSize;
                cameraRig.PanTo(cameraRig.lookPosition);
                return;
            }
            
            var mag = (pinch.touch1.currentPosition - pinch.touch2.currentPosition).magnitude;
            var preMag = (pinch.touch1.previousPosition - pinch.touch2.previousPosition).magnitude;

            var scaleFactor = preMag / mag;
            var preZoomDist = cameraRig.zoomDist;
            cameraRig.SetZoom(scaleFactor * cameraRig.rawZoomDist);

            // The ratio is recomputed from what SetZoom actually applied, so clamping is
            // respected: zoomDist going from 10 to 8 gives 0.8.
            scaleFactor = cameraRig.zoomDist / preZoomDist;
            var rayPos = (pinch.touch1.currentPosition + pinch.touch2.currentPosition) * 0.5f;
            var ray = cameraRig.cachedCamera.ScreenPointToRay(rayPos);
            var lookPos = Vector3.zero;
            var hitDist = 0f;
            if (cameraRig.floorPlane.Raycast(ray, out hitDist))
            {
                lookPos = ray.GetPoint(hitDist);
            }

            // The rig pans by (1 - scaleFactor) of the offset to the floor point under the finger
            // midpoint, which keeps that point near its screen spot. With 0.8 the rig moves 20% of
            // the way toward it.
            var panAmount = lookPos - cameraRig.lookPosition;
            PanCamera(panAmount * (1f - scaleFactor));
        }
        
        /// <summary>
        /// Tracking is stopped first so it does not override the manual pan.
        /// </summary>
        protected void PanCamera(Vector3 panAmount)
        {
            cameraRig.StopTracking();
            cameraRig.PanCamera(panAmount);
        }

        protected override void Update()
        {
            if (cameraRig != null)
            {
                DoKeyboardPan();
                DecayZoom();
                if (m_Flick)
                {
                    // Advances the stored pointer one flick step and feeds it to OnDrag, which
                    // clears m_Flick. The flag is turned back on only while the decayed velocity
                    // is above 0.1.
                    m_Pointer.previousPosition = m_Pointer.currentPosition;
                    m_Pointer.currentPosition += m_Pointer.flickVelocity;
                    m_Pointer.flickVelocity *= k_FlickFactor;
                    OnDrag(m_Pointer);
                    if (m_Pointer != null && m_Pointer.flickVelocity.magnitude > 0.1f)
                        m_Flick = true; 
                }
            }
        }
        
       
        protected override void OnDrag(PointerActionInfo pointer)
        {
            m_Flick = false;
            if (cameraRig != null)
            {
                // Only mouse button 0 pans, or touch 0 while a single touch is active. Any other
                // input returns here with m_Pointer left unchanged.
                var mouse = pointer as MouseButtonInfo;
                if (mouse != null)
                {
                    if (mouse.mouseButtonId != 0) return;
                }
                else
                {
                    var touch = pointer as TouchInfo;
                    if (touch == null || touch.touchId != 0 || InputController.instance.activeTouchCount > 1)
                        return;
                }

                if (!pointer.startedOverUI)
                {
                    // Both the current and the previous screen positions are cast onto the floor
                    // plane, and the rig moves by the difference between the hits. If the hit
                    // under the pointer moved +2 on x, the look position moves -2, so the ground
                    // follows the pointer.
                    var ray = cameraRig.cachedCamera.ScreenPointToRay(pointer.currentPosition);
                    var dist = 0f;

                    if (cameraRig.floorPlane.Raycast(ray, out dist))
                    {
                        var start = ray.GetPoint(dist);
                        ray = cameraRig.cachedCamera.ScreenPointToRay(pointer.previousPosition);

                        if (cameraRig.floorPlane.Raycast(ray, out dist))
                        {
                            var end = ray.GetPoint(dist);
                            cameraRig.PanTo(cameraRig.lookPosition - (start - end));
                            m_Pointer = pointer;
                            return;
                        }
                    }
                }
            }
            // Reached when there is no rig, the drag began over UI, or either ray missed the
            // floor. Clearing the pointer stops this drag from becoming a flick.
            m_Pointer = null;
        }
        
    }
}
