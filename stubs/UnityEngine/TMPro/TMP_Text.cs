// Stand-in for TextMesh Pro's text components (TMPro): the text and its settings, and a plain size estimate
// (a character is half the font size wide, a line the font size high, words wrapped at the rect's width).
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set { m_text = value ?? ""; SetVerticesDirty(); } }
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool enableWordWrapping { get; set; } = true;
        public bool richText { get; set; } = true;
        public int maxVisibleCharacters { get; set; } = 99999;
        public float preferredWidth => GetPreferredValues().x;
        public float preferredHeight => GetPreferredValues().y;

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();
        /// <summary>
        /// Removes every run between angle brackets, so an unknown tag such as &lt;note&gt;
        /// disappears too, whereas TextMesh Pro removes only tags it recognises and shows other
        /// bracketed text.
        /// </summary>
        public string GetParsedText() => richText ? Regex.Replace(m_text, "<[^<>]*>", "") : m_text;
        /// <summary>
        /// Does nothing here, unlike TextMesh Pro, where it regenerates the text mesh and text info
        /// at once.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }

        public Vector2 GetPreferredValues() => GetPreferredValues(m_text);
        public Vector2 GetPreferredValues(string text) => Measure(text, enableWordWrapping && rectTransform != null ? rectTransform.rect.width : 0f);
        public Vector2 GetPreferredValues(float width, float height) => Measure(m_text, width);
        public Vector2 GetPreferredValues(string text, float width, float height) => Measure(text, width);

        Vector2 Measure(string s, float wrapWidth)
        {
            if (richText && s != null) s = Regex.Replace(s, "<[^<>]*>", "");
            if (string.IsNullOrEmpty(s)) return Vector2.zero;
            float charWidth = fontSize * 0.5f, width = 0f;
            int lines = 0, maxChars = wrapWidth > 0f && !float.IsInfinity(wrapWidth) ? Math.Max(1, (int)(wrapWidth / charWidth)) : int.MaxValue;
            foreach (string line in s.Split('\n'))
            {
                width = Math.Max(width, line.Length * charWidth);
                int used = 0;
                lines++;
                foreach (string word in line.Split(' '))
                {
                    if (used > 0 && used + 1 + word.Length > maxChars)
                    {
                        lines++;
                        used = 0;
                    }
                    used += (used > 0 ? 1 : 0) + word.Length;
                }
            }
            return new Vector2(width, lines * fontSize);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
