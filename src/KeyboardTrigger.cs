// A button that opens the overlay keyboard; its owner handles the click.
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class KeyboardTrigger : MonoBehaviour
{
    [HideInInspector]
    public UIButton uiButton;

    void Awake()
    {
        uiButton = GetComponent<UIButton>();
    }
}
