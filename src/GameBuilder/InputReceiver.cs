/*
 * Turns pointer events on a UI rectangle into grid events for a 13 by 13 grid. Each screen
 * position is mapped into the rect, normalized to the 0..1 range, and floored into a cell index.
 * Single presses raise down, up, click and a delayed long press. Drags raise a start event, a move
 * event each time the cell changes, and an end event that is either inside or outside the grid. A
 * second finger switches to pinch mode, which raises pinch start, zoom deltas and pinch end until
 * a pointer is lifted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GarvaRio;

namespace GameBuilder {
	[RequireComponent(typeof(RectTransform))]
	public class InputReceiver : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, 
		IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

		public delegate void HandleGridCellTouch(GridLocation loc);
		public event HandleGridCellTouch OnCellTouch;
		
		public delegate void HandleGridCellDown(GridLocation loc);
		public event HandleGridCellDown OnCellDown;

		public delegate void HandleGridCellUp(GridLocation loc);
		public event HandleGridCellUp OnCellUp;

		public delegate void HandleBeginDrag(GridLocation loc);
		public event HandleBeginDrag OnDragStart;

		public delegate void HandleDrag(GridLocation loc, Vector2 direction);
		public event HandleDrag onDrag;

		public delegate void HandleEndDrag(GridLocation loc);
		public event HandleEndDrag OnDragEnd;

		public delegate void HandleEndDragOutside();
		public event HandleEndDragOutside OnDragEndOutside;

		public delegate void HandleLongPress(GridLocation loc);
		public event HandleLongPress OnLongPress;

		public delegate void HandlePinchStart(GridLocation loc);
		public event HandlePinchStart OnPinchStart;

		public delegate void HandlePinchEnd();
		public event HandlePinchEnd OnPinchEnd;

		public delegate void HandlePinchZoom(float delta);
		public event HandlePinchZoom OnPinchZoom;

		
		#region inspector props
		// How long must pointer be down on this object to trigger a long press
		[Tooltip("How long must pointer be down on this object to trigger a long press")]
		public float longPressDelay = 1f;
		// How far must you drag to trigger shift
		[Tooltip("How far must you drag to trigger shift")]
		public float dragThreshold = 13f;

		#endregion // inspector props

		[HideInInspector]
		public RectTransform selfRect;

		// Touch Logic
		int _touchCount;

		/// <summary>
		/// A value of -1 means that slot holds no finger. tryMultiTouch fills the slots and
		/// cancelMultiTouch clears them.
		/// </summary>
		int _currentFirstFinger = -1;
		int _currentSecondFinger = -1;

		Vector2 _fingerPosition1 = Vector2.zero;
		Vector2 _fingerPosition2 = Vector2.zero;

		bool _isPinch;

		/// <summary>
		/// Starts at 0, so the first delta after a pinch begins equals the whole distance between
		/// the fingers.
		/// </summary>
		float _previousDistance;

		float _delta;

		public Camera inputCamera;


		protected Vector2 lastPointerPosition;
		protected Vector2 dragStartPosition;

		protected GridLocation currentPointerLocation;

		public virtual void Awake(){
			selfRect = transform as RectTransform;
		}

		/// <summary>
		/// Counts every press. Only the first press records finger one, and it returns false so the
		/// single-touch path continues. The second press, with finger one still held, records
		/// finger two, measures the starting distance and raises OnPinchStart. It returns true so
		/// the caller skips its single-touch handling. Any later press returns false.
		/// </summary>
		public bool tryMultiTouch(PointerEventData pointerData){
			_touchCount++;
			if(_currentFirstFinger == -1 && _touchCount == 1){
				_currentFirstFinger = pointerData.pointerId;
				_fingerPosition1 = pointerData.position;
				return false;
			} else if(_currentFirstFinger != -1 && _currentSecondFinger == -1 && _touchCount == 2){
				_currentSecondFinger = pointerData.pointerId;
				_fingerPosition2 = pointerData.position;
				calculatePinchDistance();
				_isPinch = true;
				var loc = GetPositionFromTouch(pointerData.pressPosition);
				if(OnPinchStart != null){OnPinchStart(loc);}
				return true;
			} else{
				return false;
			}
		}

		/// <summary>
		/// Returns false when no pinch is active. When the pointer is one of the two fingers, it
		/// stores that finger's new position and recomputes _delta. OnPinchZoom is raised only
		/// while exactly two touches are counted.
		/// </summary>
		public bool tryPinchZoom(PointerEventData pointerData){
			if(!_isPinch){return false;}
			if(_currentFirstFinger == pointerData.pointerId){
				_fingerPosition1 = pointerData.position;
				calculatePinchDistance();
			}
			if(_currentSecondFinger == pointerData.pointerId){
				_fingerPosition2 = pointerData.position;
				calculatePinchDistance();
			}

			if(_touchCount == 2){
				if(pointerData.pointerId == _currentFirstFinger || pointerData.pointerId == _currentSecondFinger){
					if(OnPinchZoom != null){OnPinchZoom(_delta);}
				}
			} 

			return true;
		}

		public void cancelMultiTouch(){
			_touchCount = 0;
			_currentFirstFinger = -1;
			_currentSecondFinger = -1;
			_isPinch = false;
			_fingerPosition1 = Vector2.zero;
			_fingerPosition2 = Vector2.zero;
			_delta = 0;
			_previousDistance = 0;

			if(OnPinchEnd != null){OnPinchEnd();}
		}

		/// <summary>
		/// Example: fingers 100 apart, then 120 apart gives a delta of 20. Moving back to 110 gives
		/// a delta of -10.
		/// </summary>
		void calculatePinchDistance(){
			var distance = Vector2.Distance(_fingerPosition1, _fingerPosition2);
			_delta = distance - _previousDistance;
			_previousDistance = distance;
		}

		public void OnPointerClick(PointerEventData eventData){
			var loc = GetPositionFromTouch(eventData.pressPosition);
			currentPointerLocation = loc;
			if(OnCellTouch != null){OnCellTouch(loc);}
		}

		public void OnPointerDown(PointerEventData eventData){
			// A true result means this press started a pinch, so no long press is scheduled and no
			// cell-down event is raised.
			if(tryMultiTouch(eventData)){return;};
			// Scheduled by method name. OnPointerUp, OnPointerExit and OnBeginDrag cancel it, so
			// it fires only if the press is not lifted, moved out or turned into a drag within
			// longPressDelay seconds.
			Invoke("activateLongPress", longPressDelay);
			var loc = GetPositionFromTouch(eventData.pressPosition);
			if(OnCellDown != null){OnCellDown(loc);}
		}

		public void OnPointerUp(PointerEventData eventData){
			// Lifting either finger ends the whole pinch and resets every touch field.
			if(_isPinch){
				cancelMultiTouch();
				return;
			}
			CancelInvoke("activateLongPress");
			// The single press is over, so the next press is a first finger again.
			_touchCount = 0;
			_currentFirstFinger = -1;
			var loc = GetPositionFromTouch(eventData.pressPosition);
			if(OnCellUp != null){OnCellUp(loc);}
		}

		public void OnPointerEnter(PointerEventData eventdata){
		}

		public void OnPointerExit(PointerEventData eventData){
			CancelInvoke("activateLongPress");
		}

		public void OnBeginDrag(PointerEventData eventData){
			CancelInvoke("activateLongPress");
			lastPointerPosition = eventData.position;
			dragStartPosition = eventData.position;
			var loc = GetPositionFromTouch(Input.mousePosition);
			if(OnDragStart != null){OnDragStart(loc);}
		}

		public void OnDrag(PointerEventData eventData){
			var loc = GetPositionFromTouch(Input.mousePosition);
			// Events within the same cell are ignored. As a result, direction spans the whole
			// movement since the last cell change, not a single event.
			if(currentPointerLocation == loc){return;}
			currentPointerLocation = loc;

			var direction = eventData.position - lastPointerPosition;
			lastPointerPosition = eventData.position;
			
			if(onDrag != null){onDrag(loc, direction);}

		}

		public void OnEndDrag(PointerEventData eventData){
			dragStartPosition = Vector2.zero;
			// The location is not clamped here, so a drop past the rect's edges gives indices
			// below 0 or above 12.
			var loc = GetPositonFromTouchNonClamped(Input.mousePosition);

			// If nothing listens to OnDragEndOutside, an outside drop still reaches OnDragEnd with
			// the out-of-range location.
			if((loc.c < 0 || loc.c > 12 || loc.r < 0 || loc.r > 12) && OnDragEndOutside != null){
				OnDragEndOutside();
			}else{
				if(OnDragEnd != null){OnDragEnd(loc);}
			}
		}

		/// <summary>
		/// Compares each axis separately against dragThreshold. lastPointerPosition changes only
		/// when OnDrag crosses into a new cell. Example: with a threshold of 13, moving 20 in x
		/// returns true.
		/// </summary>
		public bool CanSwipe(){
			return Mathf.Abs(lastPointerPosition.x - dragStartPosition.x) > dragThreshold || 
				Mathf.Abs(lastPointerPosition.y - dragStartPosition.y) > dragThreshold;
		}

		void activateLongPress(){
			// Reads the pointer position when the timer fires, not where the press began.
			var loc = GetPositionFromTouch(Input.mousePosition);
			if(OnLongPress != null){OnLongPress(loc);}
		}

		public GridLocation GetPositionFromTouch(Vector2 touchPosition){
			var normalizePos = GetNormalizedPositionInContainer(touchPosition);
			// Example: a normalized x of 0.5 gives 6.5, which floors to 6. Values outside 0..1
			// clamp into the range 0..12.
			var contrainedPos = new Vector2( 
				Mathf.Clamp(Mathf.FloorToInt(normalizePos.x * 13f), 0f , 12f), 
				Mathf.Clamp(Mathf.FloorToInt(normalizePos.y * 13f), 0f , 12f));
			return new GridLocation((int)contrainedPos.x, (int)contrainedPos.y);
		}

		public GridLocation GetPositonFromTouchNonClamped(Vector2 touchPosition){
			var normalizePos = GetNormalizedPositionInContainer(touchPosition);
			var pos = new Vector2(Mathf.FloorToInt(normalizePos.x * 13f), Mathf.FloorToInt(normalizePos.y * 13f));
			return new GridLocation((int)pos.x, (int)pos.y);
		}

		public Vector2 GetPositionInContainer(Vector2 screenPosition){
            Vector2 localPoint = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				selfRect,
				new Vector3(screenPosition.x, screenPosition.y, 0),
				inputCamera,
				out localPoint
			);
			return localPoint;
		}

		public Vector2 GetNormalizedPositionInContainer(Vector2 screenPosition){
			var localPoint = GetPositionInContainer(screenPosition);

			// The local point is measured from the pivot, so adding the pivot shifts the result to
			// 0..1 across the rect. Example: with a width of 260 and a pivot of 0.5, a local x of
			// -130 gives 0 and 0 gives 0.5.
			var normalX = (localPoint.x / selfRect.sizeDelta.x) + selfRect.pivot.x;
			var normalY = (localPoint.y / selfRect.sizeDelta.y) + selfRect.pivot.y;
			return new Vector2(normalX, normalY);
		}


	}
}
