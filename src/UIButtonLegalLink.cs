/*
 * Opens the URL held in link through Application.OpenURL whenever the button is clicked.
 */
using UnityEngine;

public class UIButtonLegalLink : UIButton
{
    public string link;
    
    void Start()
    {
        OnClick += handleClick;
    }
    void OnDestroy()
    {
        OnClick -= handleClick;
    }

    private void handleClick()
    {
        Application.OpenURL(link);
    }
}
