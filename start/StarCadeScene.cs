// The "StarCade" scene (the online arcade): the newest and the most played games, each list a library of the builder's rows
// (a cell opens the game-details menu, which the arcade shows in its arcade mode), and a way back home.
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class StarCadeScene
{
    public const string Name = "StarCade";

    public static void Build()
    {
        GameObject canvas = Scenes.UI("Canvas", null, typeof(Canvas));
        Library<NewestGamesLibrary>("Newest", canvas.transform, -320f);
        Library<PopularGamesLibrary>("Popular", canvas.transform, 320f);
        ArcadePrototypeScenes.FilterMenu(canvas.transform);
        Prefabs.Button<UIButton>("HomeButton", canvas.transform).gameObject.AddComponent<GarvaRio.GoToSceneAction>().destination = SceneName.Home;
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // A list under its title, its rows in a scroll view.
    static void Library<T>(string name, Transform canvas, float x) where T : ArcadeLibrary
    {
        GameObject column = Prefabs.Box(name, canvas, x, 0f, 620f, 700f);
        Prefabs.Label(name + "Title", column.transform, name);
        GameObject list = Scenes.UI(name + "Games", column.transform, typeof(ScrollRect), typeof(EnhancedScroller), typeof(T));
        list.GetComponent<ScrollRect>().content = (RectTransform)Scenes.UI("Content", list.transform).transform;
        var library = list.GetComponent<T>();
        library.scroller = list.GetComponent<EnhancedScroller>();
        library.cellViewPrefab = Player.Prefab(BuilderScene.RowPath).GetComponent<CellViewRow>();
    }
}
