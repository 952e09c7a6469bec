/*
 * Draggable hero marker on the map board. Awake hides it at scale zero and works out the size of a
 * board cell. Init places the marker from the game's hero start position, loads its thumbnail and
 * builds four paused caret tweens that expand outward while pressed and contract on release.
 * Dragging moves the marker cell by cell and plays a sound on each new cell; ending the drag
 * reports the final cell to the map visualizer. Show and Hide switch its scale.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace GameBuilder {
    public class UIHeroPlacement : MonoBehaviour, 
        IBeginDragHandler, IDragHandler, IEndDragHandler,
        IPointerDownHandler, IPointerUpHandler 
{
        [HideInInspector]
        public RectTransform rect;
		[Header("Wire Deps")]
		public MapVisualizer mapVisualizer;
		public RectTransform containerRect;

		public CanvasGroup canvasGroup;
		public HeroThumbnail heroThumb;
		public Camera inputCamera;
		public Sound sound;
		[Tooltip("Top, Right, Bottom, Left")]
		public RectTransform[] carets;
        private Tweener[] caretTweens = new Tweener[4];
		[Header("Data")]
		public GarvaRio.Game game;
		public float pivotOffset = 0.5f;
		public float borderPadding = 10;
        public float caretAnimationDuration = 0.4f;
        public float caretExpandedOffset = 6;
        public Ease caretAnimationEase = Ease.InOutQuad;
		/// <summary>
		/// Indexed by the hero choice cast to int. Init overwrites that position straight away
		/// through Move, using the start position.
		/// </summary>
		public Vector2 [] characterPositions = new Vector2[8];

		private float _containerDimensions;
		private float _pixelsPerUnit;

		protected Vector2 lastPointerPosition;
		protected Vector2 dragStartPosition;
		public GarvaRio.GridLocation currentPointerLocation;
        public bool canStartTimer = true;

		void Awake ()
		{
            rect = transform as RectTransform;
            rect.localScale = Vector3.zero;
			// Usable width is the container width minus padding on both sides, spread over 13
			// cells. Example: a width of 280 with padding 10 gives 260, so 20 pixels per cell.
			_containerDimensions = containerRect.sizeDelta.x - (2 * borderPadding);
			_pixelsPerUnit = _containerDimensions / 13f; 
		}
		public void Init(GarvaRio.Game game)
		{  
			this.game = game;
			rect.anchoredPosition = characterPositions[(int)this.game.heroChoice];
			heroThumb.UpdateSprite(game);
			Move(game.heroStartPosition.locationInBoard);
            // Targets are taken from each caret's position at this call. SetAutoKill(false) keeps
            // the tweens alive after they finish, so every press can replay them forward and back
            // until OnDestroy kills them.
            caretTweens[0] = carets[0].DOAnchorPos(new Vector2(carets[0].anchoredPosition.x, 
                carets[0].anchoredPosition.y + caretExpandedOffset), caretAnimationDuration).SetEase(caretAnimationEase).SetAutoKill(false);
            caretTweens[1] = carets[1].DOAnchorPos(new Vector2(carets[1].anchoredPosition.x +caretExpandedOffset, 
                carets[1].anchoredPosition.y), caretAnimationDuration).SetEase(caretAnimationEase).SetAutoKill(false);
            caretTweens[2] = carets[2].DOAnchorPos(new Vector2(carets[2].anchoredPosition.x, 
                carets[2].anchoredPosition.y  - caretExpandedOffset), caretAnimationDuration).SetEase(caretAnimationEase).SetAutoKill(false);
            caretTweens[3] = carets[3].DOAnchorPos(new Vector2(carets[3].anchoredPosition.x - caretExpandedOffset, 
                carets[3].anchoredPosition.y), caretAnimationDuration).SetEase(caretAnimationEase).SetAutoKill(false);
            // Created paused, so the carets expand only on a press.
            foreach (var t in caretTweens) {
                t.Pause();
            }
		}

		public void OnDestroy()
		{
            foreach (var t in caretTweens) {
                t.Kill();
            }
		}

		public void Move(GarvaRio.GridLocation loc)
		{
			// Columns map to x and rows to y, and pivotOffset 0.5 puts the marker at the cell
			// centre. Example: with 20 pixels per cell and padding 10, column 2 and row 3 give x =
			// 10 + 20 * 2.5 = 60 and y = 10 + 20 * 3.5 = 80.
			Vector2 newPos = new Vector2(borderPadding + _pixelsPerUnit * (loc.c + pivotOffset), borderPadding + _pixelsPerUnit * (loc.r+pivotOffset));
			this.rect.anchoredPosition = newPos;
		}

		public void ShowAtLocation(GarvaRio.GridLocation location)
		{
			Move(location);
		}

		public void Show()
		{
            rect.localScale = Vector3.one;
		}

		public void Hide()
		{
			rect.localScale = Vector3.zero;
		}

        public void OnPointerDown(PointerEventData ev) {
            foreach (var c in caretTweens) {
                c.PlayForward();
            }
            canStartTimer = true;
        }

        public void OnPointerUp(PointerEventData ev) {
            foreach (var c in caretTweens) {
                c.PlayBackwards();
            }
        }

		public void OnBeginDrag(PointerEventData eventData)
		{
			lastPointerPosition = eventData.position;
			dragStartPosition = eventData.position;
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Uses Input.mousePosition rather than the event position. The early return on the
			// same cell means the move and the sound happen only when the cell changes.
			GarvaRio.GridLocation loc = GarvaRio.Utils.GetPositionFromTouch(Input.mousePosition, inputCamera, containerRect);
            if (currentPointerLocation == loc) {
                return;
            }
            currentPointerLocation = loc;
            Move(currentPointerLocation);
            sound.Play();
			lastPointerPosition = eventData.position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			dragStartPosition = Vector2.zero;
			GarvaRio.GridLocation loc = GarvaRio.Utils.GetPositionFromTouch(Input.mousePosition, inputCamera, containerRect);

			// The final cell is reported only here; moves during the drag update just this marker.
			mapVisualizer.SetHeroLocation(loc);
		}
	} 
}
