// A filter button of the arcade's filter menu: a click turns it on or off; it stands for one value of one game field.
using UnityEngine;

public class IWallFilterOption : UIButton
{
    /// <summary>
    /// The game field that the filter matches; the member names are the field names in the query.
    /// </summary>
    public enum choiceType
    {
        heroChoice,
        locale
    }

    public choiceType typeOfChoice;

    /// <summary>
    /// The field's value as the query holds it (the enum's number).
    /// </summary>
    public string filterString;

    public bool isActive;

    public override void Awake()
    {
        base.Awake();
        // Subscribed before any listener's Start, so listeners see the new state.
        OnClick += () => isActive = !isActive;
    }
}
