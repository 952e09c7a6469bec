/*
 * Fetches up to 20 games sorted by play count, with their owner populated, once on Start, and
 * reloads the scroller only when the request reports success.
 */
using System.Runtime.CompilerServices;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class PopularGamesLibrary : ArcadeLibrary
{
    public static PopularGamesLibrary Instance;

    private void Awake()
    {
        // A later copy leaves the first as Instance but still runs its own fetch.
        if (Instance == null)
            Instance = this;

        this.url = "v2/games?sort=plays&limit=20&populate=owner";
    }

    private void Start()
    {
        base.Start();

        GetMostPopularGames();
    }

    public void GetMostPopularGames()
    {
        GetGames(url, isGood =>
        {
            if (isGood)
            {
                scroller.ReloadData();
            }
        });
    }
}
