// Stand-in for UnityEngine.Canvas, CanvasGroup and UnityEngine.UI.CanvasScaler and GraphicRaycaster (Unity UI): a root canvas
// spans the screen (overlay: one unit a pixel, scaled by the scaler) or its camera's view; groups keep their flags.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public string sortingLayerName { get; set; } = "Default";
        public bool pixelPerfect { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                foreach (Canvas c in GetComponentsInParent<Canvas>(true)) root = c;
                return root;
            }
        }

        void OnEnable() => Fit();
        void LateUpdate() => Fit();

        // Places a root screen-space canvas the way Unity drives its RectTransform.
        internal void Fit()
        {
            if (!isRootCanvas || renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt)) return;
            var scaler = GetComponent<UI.CanvasScaler>();
            if (scaler != null && scaler.enabled) scaleFactor = scaler.Compute();
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            Vector2 size = (cam != null ? new Vector2(cam.pixelWidth, cam.pixelHeight) : new Vector2(Screen.width, Screen.height)) / scaleFactor;
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = size;
            if (cam == null)
            {
                rt.rotation = Quaternion.identity;
                rt.localScale = Vector3.one * scaleFactor;
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                return;
            }
            float height = cam.orthographic ? cam.orthographicSize * 2f : 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            rt.rotation = cam.transform.rotation;
            rt.localScale = Vector3.one * (height / size.y);
            rt.position = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, planeDistance));
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        // Whether the groups from t up allow a flag, as Unity combines them.
        internal static bool Allows(Transform t, System.Func<CanvasGroup, bool> flag)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    if (!flag(g)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Vector3 n = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, n);
            worldPoint = Vector3.zero;
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - ray.origin, n) / denom;
            if (t < 0f) return false;
            worldPoint = ray.GetPoint(t);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);

        // The camera that renders t's canvas (null for an overlay canvas or none), and t's point at a normalized place of its rect on the screen.
        internal static Camera CanvasCamera(Transform t)
        {
            Canvas c = t.GetComponentInParent<Canvas>(true)?.rootCanvas;
            return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
        }

        internal static Vector2 ScreenPoint(Transform t, Vector2 at)
        {
            if (!(t is RectTransform rt))
            {
                Camera main = Camera.main;
                return main != null ? main.WorldToScreenPoint(t.position) : t.position;
            }
            Rect r = rt.rect;
            return WorldToScreenPoint(CanvasCamera(t), rt.TransformPoint(new Vector3(r.x + r.width * at.x, r.y + r.height * at.y, 0f)));
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;

        /// <summary>
        /// ConstantPhysicalSize returns the scaleFactor property here. Unity instead derives the
        /// factor from the screen's DPI (or a fallback DPI) and the physical unit settings.
        /// </summary>
        internal float Compute()
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize) return scaleFactor;
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                default: return Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight));
            }
        }
    }

    /// <summary>
    /// Unity's GraphicRaycaster also has blockingObjects, blockingMask and its own Raycast over the
    /// canvas's graphics. This stub holds only this one setting.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public bool ignoreReversedGraphics { get; set; } = true;
    }
}
