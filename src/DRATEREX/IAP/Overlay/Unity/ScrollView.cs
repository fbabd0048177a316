/*
 * Drags a UI content rect along one axis inside a viewport, with inertia. Drag begin and end
 * events set which pointer is tracked. Each Update polls that finger, or the mouse in the editor,
 * and projects it onto the scroll axis. It then feeds it to a Scroller that works in screen
 * pixels, converts the returned pixel delta to canvas units and adds it to the container's
 * anchored position. Initialize must run before dragging, because it builds the Scroller.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class ScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        //by default it's horizontal

        [SerializeField] private bool _isVertical;
        [SerializeField] private CanvasScaler _canvasScaler;
        [SerializeField] private RectTransform _viewport;
        [SerializeField] private RectTransform _container;
        [SerializeField] private Camera _camera;

        /// <summary>
        /// Reference resolution divided by screen size on each axis; it turns screen pixels into
        /// canvas reference units.
        /// </summary>
        private Vector2 _screenRatio;
        private float _widthScalingFactor;
        private float _heightScalingFactor;
        private bool _dragging;
        private int _touchId;

        private Scroller _scroller;
        /// <summary>
        /// Anchored position captured the first time Initialize runs while active; used to restore
        /// the start position on reset.
        /// </summary>
        private Vector2? _initialPosition = null;

        public void Initialize(bool resetPosition)
        {
            ConsiderCanvasScaler();

            // Captured once, and only while active in the hierarchy, so later calls keep the
            // original start.
            if (!_initialPosition.HasValue && gameObject.activeInHierarchy)
            {
                _initialPosition = _container.anchoredPosition;
            }

            if (resetPosition)
            {
                if (_initialPosition.HasValue)
                {
                    _container.anchoredPosition = _initialPosition.Value;
                }
            }
            
            // The Scroller snapshots both rects in screen pixels, so Initialize must be called
            // again after the layout changes. It also drops any motion in progress.
            _scroller = new Scroller(ConvertRectToBound(_viewport, _camera), ConvertRectToBound(_container, _camera)
                , maxReleaseSpeed: 2000f, decelerationSpeed: 300f);

            ConsiderCanvasScaler();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (_dragging)
            {
                return;
            }

            _dragging = true;
            _touchId = eventData.pointerId;
            
            Vector2 touchPosition;
            
            // On a device the pointer id is matched against the finger id of the active touches.
            if (!Application.isEditor)
            {
                if (!TryGetTouchPosition(_touchId, out touchPosition))
                {
                    touchPosition = eventData.position;
                }
            }
            else
            {
                touchPosition = Input.mousePosition;
            }

            // Only the scroll axis is kept, so cross-axis finger movement never moves the content.
            _scroller.DoTouch(!_isVertical ? new Vector2(touchPosition.x, 0) : new Vector2(0, touchPosition.y));
        }

        public void Update()
        {
            if (_scroller == null)
            {
                return;
            }

            // While not dragging the position stays zero; the Scroller ignores it outside its
            // Scrolling state.
            var touchPos = Vector2.zero;

            if (_dragging)
            {
                if (!Application.isEditor)
                {
                    if (!TryGetTouchPosition(_touchId, out touchPos))
                    {
                        // The finger vanished without an end event. Ending the drag here switches
                        // the Scroller to decelerating before DoUpdate, so the zero position is
                        // never read as a touch.
                        ForceEndDrag();
                    }
                }
                else
                {
                    touchPos = Input.mousePosition;
                }
            }

            Vector2 deltaContainerPosition;
            if (_isVertical)
            {
                deltaContainerPosition = _scroller.DoUpdate(new Vector2(0, touchPos.y), Time.smoothDeltaTime);
            }
            else
            {
                deltaContainerPosition = _scroller.DoUpdate(new Vector2(touchPos.x, 0), Time.smoothDeltaTime);
            }

            // Example: reference 1920x1080 on a 2400x1080 screen with matchWidthOrHeight 1 gives a
            // ratio of (0.8, 1) and a width factor of 2.22 / 1.78 = 1.25. A 100 px horizontal
            // delta then moves the content 0.8 × 1.25 × 100 = 100 canvas units.
            _container.anchoredPosition += new Vector2(deltaContainerPosition.x * _screenRatio.x * _widthScalingFactor, deltaContainerPosition.y * _screenRatio.y * _heightScalingFactor);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Only the pointer that started the drag can end it.
            if (!_dragging || eventData.pointerId != _touchId)
            {
                return;
            }

            _dragging = false;
            _scroller.DoUntouch();
        }

        public void Deactivate()
        {
            ForceEndDrag();
        }

        private void ForceEndDrag()
        {
            _dragging = false;
            if (_scroller != null)
            {
                _scroller.DoUntouch();
            }
        }

        private static bool TryGetTouchPosition(int fingerId, out Vector2 position)
        {
            for (var index = 0; index < Input.touchCount; index++)
            {
                var touch = Input.GetTouch(index);
                if (touch.fingerId == fingerId)
                {
                    position = touch.position;
                    return true;
                }
            }

            position = Vector2.zero;
            return false;
        }

        /// <summary>
        /// Left empty because movement is polled in Update. Implementing IDragHandler is what makes
        /// the EventSystem pick this object as drag target and send it begin and end events.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
		{
		}

        private void ConsiderCanvasScaler()
        {
            _screenRatio = new Vector2(_canvasScaler.referenceResolution.x / Screen.width, _canvasScaler.referenceResolution.y / Screen.height);
            var targetAspectRatio = _canvasScaler.referenceResolution.x / _canvasScaler.referenceResolution.y;
            var aspectRatio = (float)Screen.width / Screen.height;
            var scalingConstant = aspectRatio / targetAspectRatio;
            // With match 1 (height), canvas scale follows screen height, so only horizontal
            // conversion needs the aspect correction; with match 0 (width) only vertical does.
            if (Mathf.Approximately(_canvasScaler.matchWidthOrHeight, 1f))
            {
                _widthScalingFactor = scalingConstant;
                _heightScalingFactor = 1f;
            }
            else if (Mathf.Approximately(_canvasScaler.matchWidthOrHeight, 0f))
            {
                _widthScalingFactor = 1f;
                _heightScalingFactor = 1f / scalingConstant;
            }
            else
            {
                Debug.LogError("ScrollView only support canvas scaler with Scale With Screen Size option and matchWidthOrHeight set to 0 or 1.");
            }
        }

        private static Bounds ConvertRectToBound(RectTransform rectTransform, Camera camera)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            for (var index = 0; index < corners.Length; index++)
            {
                corners[index] = ConvertToScreenPosition(corners[index], camera);
            }

            // GetWorldCorners orders bottom-left, top-left, top-right, bottom-right, so 0 and 2
            // are diagonal, 0→3 is the width and 0→1 the height.
            var center = (corners[0] + corners[2]) / 2;

            var size = new Vector3((corners[3] - corners[0]).magnitude, (corners[1] - corners[0]).magnitude, 0);
            return new Bounds(center, size);
        }

        private static Vector3 ConvertToScreenPosition(Vector3 worldPosition, Camera camera)
        {
            return camera.WorldToScreenPoint(worldPosition);
        }
    }
}
