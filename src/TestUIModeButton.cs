/*
 * Turns a press on either a Unity UI Button or a UIButton on the same GameObject into one OnPress
 * event that passes this component, so listeners can read its mode. Awake looks both up, replacing
 * inspector values, and listens to whichever exist. OnDestroy removes the same listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestUIModeButton : MonoBehaviour {

    public UIButton uiBtn;
    public UnityEngine.UI.Button uiButton;
    public Text uiText;
    public Mode mode;

    public delegate void HandlePress(TestUIModeButton btn);
    public event HandlePress OnPress;

    private void Awake() {
        uiBtn = GetComponent<UIButton>();
        uiButton = GetComponent<Button>();
        uiText = GetComponentInChildren<Text>();

        if (uiButton != null) {
            uiButton.onClick.AddListener(HandleButtonPress);
        }

        if (uiBtn != null) {
            uiBtn.OnClick += HandleButtonPress;
        }
    }

    private void OnDestroy() {
        if (uiButton != null) {
            uiButton.onClick.RemoveListener(HandleButtonPress);
        }

        if (uiBtn != null) {
            uiBtn.OnClick -= HandleButtonPress;
        }
    }

    private void HandleButtonPress() {
        if (OnPress != null) {
            OnPress(this);
        }
    }
}
