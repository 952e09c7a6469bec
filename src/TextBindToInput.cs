/*
 * Copies text typed into an assigned TMP input field onto this object's TextMeshPro label,
 * resizing the label to fit each new string; the listener is added in Start and removed in
 * OnDestroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextBindToInput:MonoBehaviour
{
    private TextMeshProUGUI _uiText;
    public TMP_InputField inputToBindTo;

    private void Awake()
    {
        _uiText = GetComponent<TextMeshProUGUI>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if(inputToBindTo == null)
            return;
        // Only later edits are copied; the field's text at start isn't.
        inputToBindTo.onValueChanged.AddListener(handleInput);
    }
    
    private void OnDestroy()
    {
        if(inputToBindTo == null)
            return;
        inputToBindTo.onValueChanged.RemoveListener(handleInput);
    }
    
    private void handleInput(string text)
    {
        // The size is measured from the incoming string, so the rect is resized before the text is
        // set.
        var newSize=_uiText.GetPreferredValues(text);
        _uiText.rectTransform.sizeDelta = newSize;
        _uiText.SetText(text);    
    }
}
