// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): colour, material, raycast target, cross-fades run on the player loop.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;
        static Material defaultMaterial;
        Coroutine fade;

        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public static Material defaultGraphicMaterial => defaultMaterial ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set { m_Material = value; SetMaterialDirty(); } }

        /// <summary>
        /// These calls do nothing here. In Unity they queue the graphic's layout, vertices or
        /// material for a rebuild before rendering.
        /// </summary>
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetNativeSize() { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        /// <summary>
        /// Unity tweens the CanvasRenderer's colour and leaves color as it was set. This stub fades
        /// the color property itself.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            Color from = color;
            var to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            if (fade != null) StopCoroutine(fade);
            fade = null;
            if (duration <= 0f || !gameObject.activeInHierarchy) color = to;
            else fade = StartCoroutine(Fade(from, to, duration, ignoreTimeScale));
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) =>
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);

        IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float t = 0f; t < duration;)
            {
                yield return null;
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                color = Color.Lerp(from, to, t / duration);
            }
            fade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
    }
}
