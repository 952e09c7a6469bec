// The base of the cards that show a game's details (FeaturedTile): the game they show.
using GarvaRio;
using UnityEngine;

public class InfoTile : MonoBehaviour
{
    /// <summary>
    /// The game shown: its owner, hero and locale.
    /// </summary>
    protected Game _gameMeta;

    public virtual void Start()
    {
    }
}
