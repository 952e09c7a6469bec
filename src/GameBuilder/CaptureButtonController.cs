using UnityEngine;

namespace GameBuilder
{
    /// <summary>
    /// The capture button: while active it can be pressed (to enter capture, or in capture to copy the classified colours);
    /// deactivated it cannot, and shows its outline's inactive colour.
    /// </summary>
    [RequireComponent(typeof(UIButtonOutline))]
    public class CaptureButtonController : MonoBehaviour
    {
        public UIButtonOutline uiButtonOutline;
        [HideInInspector]
        public bool isActive = true;

        public void Activate()
        {
            SetActive(true);
        }

        public void DeActivate()
        {
            SetActive(false);
        }

        void SetActive(bool active)
        {
            isActive = uiButtonOutline.interactable = active;
            uiButtonOutline.uiOutline.color = active ? uiButtonOutline.activeColor : uiButtonOutline.inactiveColor;
        }
    }
}
