/*
 * Builds a CameraController for the gameplay camera at Start and connects the settings sliders and
 * the follow button directly to it. A separate button shows or hides the settings panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICameraSettings : MonoBehaviour
{
    [SerializeField] private GameObject _settingsPanelContainer;
    [SerializeField] private Camera _gameplayCamera;
    [SerializeField] private Button _uiButtonsToggleSettingsPanel;
    
    [SerializeField] private Slider _uiSliderSize;
    [SerializeField] private Slider _uiSliderOffsetX;
    [SerializeField] private Slider _uiSliderOffsetY;
    [SerializeField] private Button _uiButtonToggleFollow;

    void Start()
    {
        // No field of this class keeps the controller; it is only reached through the listeners
        // added below.
        CameraController cc = new CameraController(_gameplayCamera);
        _uiButtonsToggleSettingsPanel.onClick.AddListener(ToggleSettings);

        _uiSliderSize.onValueChanged.AddListener(cc.SetFieldOfView);
        _uiSliderOffsetX.onValueChanged.AddListener(cc.SetOffsetX);
        _uiSliderOffsetY.onValueChanged.AddListener(cc.SetOffsetY);
        _uiButtonToggleFollow.onClick.AddListener(cc.ToggleFollow);
    }

    void ToggleSettings()
    {
        // Flips the panel's own active flag, so each click opens or closes it.
        _settingsPanelContainer.SetActive(!_settingsPanelContainer.activeSelf);
    }
}
