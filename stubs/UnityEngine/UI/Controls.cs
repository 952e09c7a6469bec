// Stand-in for UnityEngine.UI.Text, RawImage, Dropdown, Mask and the shadow and outline effects (Unity UI): the state scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set { m_Texture = value; SetMaterialDirty(); } }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
        /// <summary>
        /// With no texture this gives null. Unity's RawImage.mainTexture instead falls back to the
        /// material's main texture, or to a white texture.
        /// </summary>
        public Texture mainTexture => m_Texture;

        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Texture == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(Mathf.Round(m_Texture.width * m_UVRect.width), Mathf.Round(m_Texture.height * m_UVRect.height));
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int input, bool notify)
        {
            if (input == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData d = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
            if (captionText != null) captionText.text = d?.text ?? "";
            // Unity also enables the caption image only when the chosen option has a sprite. This
            // stub leaves the image's enabled state unchanged.
            if (captionImage != null) captionImage.sprite = d?.image;
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }
        public void AddOptions(List<string> options) => AddOptions(options.ConvertAll(s => new OptionData(s)));
        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        // A click opens the list, an item an option named as Unity names them ("Item 0: text"); a click on one picks it.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // This list has no template, toggles or blocker, unlike Unity's. A click outside
            // therefore leaves it open, and it closes only when an item is clicked.
            if (!IsInteractable() || transform.Find("Dropdown List") != null) return;
            var list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + options[i].text, typeof(RectTransform), typeof(DropdownItem)).GetComponent<DropdownItem>();
                item.transform.SetParent(list.transform, false);
                (item.dropdown, item.index) = (this, i);
            }
        }
    }

    // Takes the press as the item's toggle does, so that the click comes to it.
    class DropdownItem : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        internal Dropdown dropdown;
        internal int index;

        public void OnPointerDown(PointerEventData eventData) { }

        public void OnPointerClick(PointerEventData eventData)
        {
            dropdown.value = index;
            Destroy(transform.parent.gameObject);
        }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
        public Graphic graphic => GetComponent<Graphic>();
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        /// <summary>
        /// Unity clamps each component of the effect distance to plus or minus 600 and marks the
        /// graphic's vertices dirty. This stub stores any value as given.
        /// </summary>
        public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow { }
}
