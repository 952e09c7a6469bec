using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Resizes this label to the preferred size of the text typed into the bound input.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class TestFitText : MonoBehaviour
{
    TextMeshProUGUI _uiText;
    public TextBindToInput bind;

    private void Awake()
    {
        _uiText = GetComponent<TextMeshProUGUI>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Requires bind and its inputToBindTo to be set by the time Start runs. The size updates
        // only on changes, so any text already present before Start is not measured.
        bind.inputToBindTo.onValueChanged.AddListener( (string s) =>   //Fit Text On Input Field Change
        {
            var preferred = _uiText.GetPreferredValues(s);
            // Width and height both follow the text. An empty string gives the size of empty text.
            _uiText.rectTransform.sizeDelta = preferred;
        });
    }
}
