// Stand-in for TextMesh Pro's input field (TMPro.TMP_InputField): the shared input field shown in a TMP_Text.
using UnityEngine.StandIn;

namespace TMPro
{
    public class TMP_InputField : InputFieldBase
    {
        public TMP_Text textComponent { get; set; }
        protected override void SetLabel(string shown)
        {
            if (textComponent != null) textComponent.text = shown;
        }
    }
}
