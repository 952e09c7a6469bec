/*
 * Drives a joystick knob that shifts a map in one of eight directions. Dragging keeps the knob
 * inside a square of ±_radius within the bounding container. The unclamped pointer position goes
 * to TryShift. When either axis reaches the radius, the map shifts once. Further shifts in that
 * direction then pause for _delay seconds, while a change of direction clears the pause right
 * away.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GarvaRio;
namespace GameBuilder {
	public class MapJoystick : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

		[Header("Wire Deps")]
		public Camera canvasCamera;
		public MapVisualizer mapVisualizer;
		public RectTransform boundingContainer;
		public RectTransform joystick;
		Vector2 _joyStickInitialPosition;
		/// <summary>
		/// The coroutine is started and stopped by this name, and StopCoroutine with a string stops
		/// only coroutines started with that string.
		/// </summary>
		string _resetRoutine = "resetRoutine";
		GarvaRio.Direction[] directions = new GarvaRio.Direction[]{
			Direction.Right,
			Direction.UpRight,
			Direction.Up,
			Direction.UpLeft,
			Direction.Left,
			Direction.DownLeft,
			Direction.Down,
			Direction.DownRight
		};
		float _delay = 2f;

		Vector2 _center;
		float _radius;

		bool _shouldStop = false;

		Direction _currentDirection;
	
		void Awake () {
			// Replaces any camera set in the inspector with the parent canvas's camera.
			canvasCamera = GetComponentInParent<Canvas>().worldCamera;
			_joyStickInitialPosition = joystick.anchoredPosition;
			_center = Vector2.zero;
			// Example: a knob 40 wide gives a radius of 33 - 10 = 23.
			_radius = 33f - joystick.sizeDelta.x * 0.25f;
		}
		
		System.Collections.IEnumerator resetRoutine(){
			yield return new WaitForSeconds(_delay);
			_shouldStop = false;
		}

		public void TryShift(Vector2 mousePos){
			// The result of Utils.GetDirection is used as an index into the eight-entry directions
			// array.
			var newDirection = directions[Utils.GetDirection(mousePos, Vector2.zero)];
			if(_currentDirection != newDirection){
				_shouldStop = false;
				StopCoroutine(_resetRoutine);
			}
			if(_shouldStop){return;}
			_currentDirection = newDirection;
			var delta = mousePos - _center;
			// With _center at zero, this tests the raw local position. Example: with a radius of
			// 23, a position of (25, 5) triggers a shift.
			if(Mathf.Abs(delta.x) >= _radius || Mathf.Abs(delta.y) >= _radius){
				mapVisualizer.HandleMapShift(_currentDirection);
				_shouldStop = true;
				StartCoroutine(_resetRoutine);
			}
		}

		public void OnBeginDrag(PointerEventData eventData){
		}

		public void OnDrag(PointerEventData eventData){
			Vector2 localPos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(boundingContainer, eventData.position, canvasCamera , out localPos);
			var clampedPos = new Vector2(Mathf.Clamp(localPos.x, -_radius, _radius), Mathf.Clamp(localPos.y, -_radius, _radius));
			joystick.anchoredPosition = clampedPos;
			TryShift(localPos);
		}

		public void OnEndDrag(PointerEventData eventData){
			joystick.anchoredPosition = _joyStickInitialPosition;
			// Clears the pause and stops a running resetRoutine, so it can't end the next drag's pause
			// early.
			_shouldStop = false;
			StopCoroutine(_resetRoutine);
		}
	}
}
