// Stand-in for UnityEngine.Camera and Ray (Unity engine): the enabled cameras and real orthographic and perspective projection math.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin { get => o; set => o = value; }
        public Vector3 direction { get => d; set => d = value.normalized; }
        public Vector3 GetPoint(float distance) => o + d * distance;
        public override string ToString() => "Origin: " + o + ", Dir: " + d;
    }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> enabledCameras = new List<Camera>();
        float? aspectValue;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        public int pixelWidth => Mathf.RoundToInt(rect.width * Screen.width);
        public int pixelHeight => Mathf.RoundToInt(rect.height * Screen.height);
        public float aspect { get => aspectValue ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspectValue = value; }
        public void ResetAspect() => aspectValue = null;

        public static Camera main
        {
            get
            {
                foreach (Camera c in enabledCameras)
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras => enabledCameras.ToArray();
        public static int allCamerasCount => enabledCameras.Count;

        void OnEnable() => enabledCameras.Add(this);
        void OnDisable() => enabledCameras.Remove(this);

        // Camera space: x right, y up, z the distance along the view direction.
        Vector3 ToView(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 FromView(Vector3 view) => transform.position + transform.rotation * view;
        Vector2 HalfExtent(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToView(position);
            Vector2 e = HalfExtent(v.z);
            return new Vector3(e.x == 0f ? 0.5f : (v.x / e.x + 1f) * 0.5f, e.y == 0f ? 0.5f : (v.y / e.y + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 e = HalfExtent(position.z);
            return FromView(new Vector3((position.x * 2f - 1f) * e.x, (position.y * 2f - 1f) * e.y, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(pixelRect.x + p.x * pixelWidth, pixelRect.y + p.y * pixelHeight, p.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
