/*
 * Unity component that turns drag input into kinetic scrolling of a container RectTransform.
 * Initialize must run first: it converts the viewport and container rects to screen-space bounds
 * for a Scroller. It also derives the factors that map screen pixels back to canvas units. Drag
 * begin and end pass the pointer position, reduced to the active axis, to Scroller.DoTouch and
 * DoUntouch. Every Update feeds the current position to Scroller.DoUpdate and adds the rescaled
 * offset to the container's anchored position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace IxlaZo.Overlay.Unity {
	public class ScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
		[SerializeField] private bool _isVertical;
		[SerializeField] private CanvasScaler _canvasScaler;
		[SerializeField] private RectTransform _viewport;
		[SerializeField] private RectTransform _container;
		[SerializeField] private Camera _camera;

		private Vector2 _screenRatio;
		private float _widthScalingFactor;
		private float _heightScalingFactor;
		private bool _dragging = false;
		private int _touchId;
		private Scroller _scroller;

		public void Initialize() {
			// In screen pixels, 2000 caps the release speed per second, and 300 is how much speed
			// is lost per second while coasting.
			_scroller = new Scroller(ConvertRectToBound(_viewport, _camera), ConvertRectToBound(_container, _camera), 2000f, 300f);
			ConsiderCanvasScaler();
		}

		private void ConsiderCanvasScaler() {
			// Converts screen pixels to reference-resolution units per axis. For example, a
			// 1080x1920 reference on a 540x960 screen gives (2, 2).
			_screenRatio = new Vector2(_canvasScaler.referenceResolution.x / Screen.width,
				_canvasScaler.referenceResolution.y / Screen.height);
			var referenceRatio = _canvasScaler.referenceResolution.x / _canvasScaler.referenceResolution.y;
			var currentRatio = (float) Screen.width / Screen.height;
			// scalingFactor is 1 when the screen's aspect matches the reference. Take match 0, a
			// 1080x1920 reference and a 1080x2160 screen: _screenRatio.y is 0.889 and the height
			// factor is 1.125. Their product of 1 matches the width-driven canvas scale.
			var scalingFactor = currentRatio / referenceRatio;
			if (Mathf.Approximately(_canvasScaler.matchWidthOrHeight, 1f)) {
				_widthScalingFactor = scalingFactor;
				_heightScalingFactor = 1f;
			}
			else if (Mathf.Approximately(_canvasScaler.matchWidthOrHeight, 0f)) {
				_widthScalingFactor = 1f;
				_heightScalingFactor = 1f / scalingFactor;
			}
			else {
				// For any other match value, both factors keep their default of zero, so Update
				// adds no movement.
				Debug.LogError(
					"ScrollView only support canvas scaler with Scale With Screen Size option and matchWidthOrHeight set to 0 or 1.");
			}
		}

		public void OnBeginDrag(PointerEventData eventData) {
			_dragging = true;
			_touchId = eventData.pointerId;
			Vector2 touchPosition;
			// On devices, the position comes from the touch whose ID began the drag; in the
			// editor, it comes from the mouse.
			if (!Application.isEditor) {
				touchPosition = GetPointerPosition();
			}
			else {
				touchPosition = Input.mousePosition;
			}

			// Only the scrolling axis is kept. The other coordinate is zeroed, so the Scroller
			// never moves the container sideways.
			_scroller.DoTouch(_isVertical ? new Vector2(0, touchPosition.y) : new Vector2(touchPosition.x, 0));
		}

		public void OnEndDrag(PointerEventData eventData) {
			_dragging = false;
			_scroller.DoUntouch();
		}

		public void OnDrag(PointerEventData eventData) { }

		public void Update() {
			if (_scroller == null) {
				return;
			}

			// When not dragging, the position stays zero. DoUpdate only reads touch positions in
			// its Scrolling state, which DoUntouch has already ended.
			Vector2 touchPosition = Vector2.zero;
			if (_dragging) {
				if (!Application.isEditor) {
					touchPosition = GetPointerPosition();
				}
				else {
					touchPosition = Input.mousePosition;
				}
			}

			Vector2 offset;
			if (_isVertical) {
				// Time.smoothDeltaTime evens out frame-time spikes, which steadies the speed
				// samples the Scroller records.
				offset = _scroller.DoUpdate(new Vector2(0, touchPosition.y), Time.smoothDeltaTime);
			}
			else {
				offset = _scroller.DoUpdate(new Vector2(touchPosition.x, 0), Time.smoothDeltaTime);
			}

			_container.anchoredPosition += new Vector2(offset.x * _screenRatio.x * _widthScalingFactor,
				offset.y * _screenRatio.y * _heightScalingFactor);
		}

		private Vector2 GetPointerPosition() {
			for (var i = 0; i < Input.touchCount; i++) {
				var touch = Input.GetTouch(i);
				if (touch.fingerId == _touchId) {
					return touch.position;
				}
			}

			// Falls back to the mouse when no current touch has the stored ID.
			return Input.mousePosition;
		}

		private static Bounds ConvertRectToBound(RectTransform rectTransform, Camera camera) {
			var corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			for (var i = 0; i < corners.Length; i++) {
				corners[i] = ConvertToScreenPosition(corners[i], camera);
			}

			// GetWorldCorners returns bottom-left, top-left, top-right, bottom-right. Corners 0
			// and 2 are diagonal and give the centre, 0 to 3 gives the width and 0 to 1 the
			// height.
			var center = (corners[0] + corners[2]) / 2;
			var size = new Vector3((corners[3] - corners[0]).magnitude, (corners[1] - corners[0]).magnitude, 0);
			var bound = new Bounds(center, size);
			return bound;
		}

		private static Vector3 ConvertToScreenPosition(Vector3 worldPosition, Camera camera) {
			return camera.WorldToScreenPoint(worldPosition);
		}
	}
}
