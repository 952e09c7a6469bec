// The base of the arcade's ("IWall") game cards (SelectableTile): the card's own button.
using UnityEngine;

public class IWallTile : MonoBehaviour
{
    public UIButton selfButton;

    public virtual void Start()
    {
    }
}
