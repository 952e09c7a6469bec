/*
 * A toggle for an erase mode. Each click flips it between an active state, tinted with the color
 * controller's current color, and an inactive state, tinted with inactiveColor. Each applied
 * change raises OnChange with the new state, and activation is refused while the controller has no
 * mode selected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace GameBuilder
{
    /*
    * ===========================
    * UI BUTTON ERASER [v2.1]
    * ===========================
    * UI handling - Manages an eraser button which can be toggled on/off so that the user can erase wire parts.
    */
    public class UIButtonEraser : UIButton
    {
        public delegate void HandleEraser(bool isOn);
        public event HandleEraser OnChange;
    
        [Header("Outline Properties")]
        public Image[] graphics;       

        public bool isActive = false;
        public Color inactiveColor;


        [Header("Wire Deps")]
        public ColorSelectController colorController;

    
        /// <summary>
        /// Subscribes to the base click event, then forces the inactive look and raises
        /// OnChange(false) at startup.
        /// </summary>
        public override void Awake()
        {
            OnClick += Toggle;
            DeActivate();
        }
    
        void OnDestroy()
        {
            OnClick -= Toggle;
        }
    
    
        public void Toggle()
        {
            if (isActive)
                DeActivate();
            
            else
                Activate();
        }

        /// <summary>
        /// Retints the graphics to the controller's current color without touching isActive or
        /// raising OnChange, and does nothing while no mode is selected.
        /// </summary>
        public void ChangeColorMode()
        {
            if (!colorController.HasModeSelected())
                return;

            Color c = colorController.GetCurrentColorWhiteAdjust();
            foreach (Image graphic in graphics)
            {
                graphic.DOColor(c, 0.2f).Play();
            }
        }

        public void Activate()
        {
            // Without a selected mode this returns early, so isActive stays false and no event
            // fires.
            if (!colorController.HasModeSelected())
                return;

            isActive = true;

            Color c = colorController.GetCurrentColorWhiteAdjust();
            foreach (Image graphic in graphics)
            {
                graphic.DOColor(c, 0.2f).Play();
            }

            if (OnChange != null) OnChange(isActive);
        }

        /// <summary>
        /// Unlike Activate it has no precondition, so it always clears the state, fades every
        /// graphic over 0.2 s and notifies listeners.
        /// </summary>
        public void DeActivate()
        {
            isActive = false;
            foreach (Image graphic in graphics)
            {
                graphic.DOColor(inactiveColor, 0.2f).Play();
            }

            if (OnChange != null) OnChange(isActive);
        }

    }
}
