// The stand-in's pointer (a finger on a touch screen): press, release, click, hold and drag on an object, routed as Unity's
// touch input module routes them (enter, down, potential drag, begin/drag/end drag, up, click, exit) and mirrored in Input's mouse.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Pointer
    {
        static readonly Vector2 centre = new Vector2(0.5f, 0.5f);
        static PointerEventData press;

        static Pointer() => Player.Resetting += () => press = null;

        // Whether a zero scale, its own or an ancestor's, leaves the object without area.
        public static bool ZeroScaled(GameObject target) => target.transform.lossyScale.x == 0 || target.transform.lossyScale.y == 0;

        // A user can touch an active object that no canvas group above stops from receiving rays and no zero scale leaves without
        // area, unless its graphic is no raycast target.
        static bool Reachable(GameObject target)
        {
            if (target != null && target.activeInHierarchy && CanvasGroup.Allows(target.transform, g => g.blocksRaycasts) && !ZeroScaled(target)
                && !(target.GetComponent<UI.Graphic>() is UI.Graphic g && !g.raycastTarget)) return true;
            Debug.LogWarning("Pointer: " + (target == null ? "no target" : target.name + " can't be touched (inactive, not blocking raycasts, zero-scaled or no raycast target)"));
            return false;
        }

        static void Move(Vector2 position)
        {
            press.delta = position - press.position;
            press.position = position;
            Input.mousePosition = position;
        }

        public static bool Click(GameObject target) => Click(target, centre);
        // at: the point within the target's rect (0..1 from its lower left corner).
        public static bool Click(GameObject target, Vector2 at) => Down(target, at) && Up(target, at);
        public static bool Down(GameObject target) => Down(target, centre);
        public static bool Down(GameObject target, Vector2 at)
        {
            if (!Reachable(target)) return false;
            if (press != null) Up(press.pointerEnter);
            EventSystem es = EventSystem.current;
            Vector2 position = RectTransformUtility.ScreenPoint(target.transform, at);
            press = new PointerEventData(es) { position = position, pressPosition = position, eligibleForClick = true, useDragThreshold = true, clickCount = 1, clickTime = Time.unscaledTime };
            press.pointerPressRaycast = press.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = position };
            Input.mousePosition = position;
            Input.SetKey(KeyCode.Mouse0, true);
            if (es != null) es.pointerOver = target;
            press.pointerEnter = target;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                press.hovered.Add(t.gameObject);
                ExecuteEvents.Execute(t.gameObject, press, ExecuteEvents.pointerEnterHandler);
            }
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, press);
            press.pointerPress = ExecuteEvents.ExecuteHierarchy(target, press, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            press.rawPointerPress = target;
            press.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (press.pointerDrag != null) ExecuteEvents.Execute(press.pointerDrag, press, ExecuteEvents.initializePotentialDrag);
            return true;
        }

        // Releases the pointer over target (the pressed object when null): up to the pressed handler, click if still over it, end of drag, exit.
        public static bool Up(GameObject target) => Up(target, centre);
        public static bool Up(GameObject target, Vector2 at)
        {
            if (press == null) return false;
            PointerEventData d = press;
            if (target != null && target != d.pointerEnter) Move(RectTransformUtility.ScreenPoint(target.transform, at));
            GameObject over = target ?? d.pointerEnter;
            ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
            if (d.eligibleForClick && d.pointerPress != null && d.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
            if (d.dragging && d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
            d.eligibleForClick = d.dragging = false;
            d.pointerPress = d.rawPointerPress = d.pointerDrag = null;
            foreach (GameObject h in d.hovered.ToArray()) ExecuteEvents.Execute(h, d, ExecuteEvents.pointerExitHandler);
            d.hovered.Clear();
            d.pointerEnter = null;
            press = null;
            Input.SetKey(KeyCode.Mouse0, false);
            if (EventSystem.current != null) EventSystem.current.pointerOver = null;
            return true;
        }

        // Down, the frames for seconds, up (a click when still over the pressed object).
        public static bool Hold(GameObject target, float seconds)
        {
            if (!Down(target)) return false;
            Player.Run(seconds);
            return Up(target);
        }

        // Down at the target's centre (or at), a frame, the drag begins there, then the pointer moves by delta (screen pixels) over seconds,
        // a step a frame, then up.
        public static bool Drag(GameObject target, Vector2 delta, float seconds) => Drag(target, centre, delta, seconds);
        public static bool Drag(GameObject target, Vector2 at, Vector2 delta, float seconds)
        {
            if (!Down(target, at)) return false;
            PointerEventData d = press;
            Player.Step();
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.FrameTime));
            if (press == d && d.pointerDrag != null)
            {
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                d.dragging = true;
                d.eligibleForClick = false;
                if (d.pointerPress != d.pointerDrag)
                {
                    ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                    d.pointerPress = d.rawPointerPress = null;
                }
            }
            for (int i = 0; i < frames && press == d; i++)
            {
                Move(d.pressPosition + delta * ((i + 1f) / frames));
                if (d.dragging) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
                Player.Step();
            }
            return press == d && Up(null);
        }
    }
}
