// Stand-in for UnityEngine.UI.InputField (Unity UI): the shared input field shown in a Text.
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    public class InputField : InputFieldBase
    {
        public Text textComponent { get; set; }
        protected override void SetLabel(string shown)
        {
            if (textComponent != null) textComponent.text = shown;
        }
    }
}
