// The arcade's prototypes: the filter menu that the StarCade scene holds (hero and planet filters whose clicks log the query
// they build), and two scenes that only open by name on the start's command line: "IWallGameDetails" (the older game-details
// popup on the newest game that the server lists) and "ServerScroll" (the numbered endless scroll of a 5×5 grid, its rows
// recycled as their lead cells meet the trigger above the view).
using System;
using System.Collections.Generic;
using System.Linq;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class ArcadePrototypeScenes
{
    public const string GameDetails = "IWallGameDetails", Scroll = "ServerScroll";
    const string GameDetailsPath = "Arcade/IWallGameDetails", ServerItemPath = "Arcade/ServerItem";
    static readonly Vector2 CellSize = new Vector2(200f, 100f);

    public static void Register()
    {
        Player.RegisterPrefab(GameDetailsPath, GameDetailsPopup);
        Player.RegisterPrefab(ServerItemPath, Cell);
        Player.RegisterScene(GameDetails, () =>
        {
            // Opened by name, the scene brings the managers and overlay that the boot would have made.
            if (PersistController.Instance == null) UnityEngine.Object.Instantiate(Player.Prefab(Prefabs.Persistent));
            new GameObject("GameDetailsOpener").AddComponent<GameDetailsOpener>().popup = Player.Prefab(GameDetailsPath).GetComponent<UIPopupIWallGameDetails>();
            new GameObject("EventSystem", typeof(EventSystem));
        });
        Player.RegisterScene(Scroll, BuildScroll);
    }

    // A filter for each hero and each planet (named after its value, e.g. "LukeFilter", "HothAFilter"), its string the number.
    public static void FilterMenu(Transform canvas)
    {
        var menu = Prefabs.Box("Filters", canvas, 0f, 330f, 1260f, 60f, typeof(UIIWallFilterOptionsMenu)).GetComponent<UIIWallFilterOptionsMenu>();
        IWallFilterOption Filter(Enum value, IWallFilterOption.choiceType type)
        {
            var filter = Prefabs.Button<IWallFilterOption>(value + "Filter", menu.transform);
            (filter.typeOfChoice, filter.filterString) = (type, Convert.ToInt32(value).ToString());
            return filter;
        }
        menu.Filters = Enum.GetValues(typeof(CharacterOption)).Cast<Enum>().Select(h => Filter(h, IWallFilterOption.choiceType.heroChoice))
            .Concat(Enum.GetValues(typeof(Locale)).Cast<Enum>().Skip(1).Select(l => Filter(l, IWallFilterOption.choiceType.locale))).ToList();
    }

    // The overview (the labels, outline and plus button; map, play, favourite, share, flag and follow buttons), then the map,
    // share (copy link), report and delete panels hidden until a button brings them.
    static GameObject GameDetailsPopup()
    {
        GameObject root = Scenes.UI("IWallGameDetails", null, typeof(UIPopupIWallGameDetails));
        var popup = root.GetComponent<UIPopupIWallGameDetails>();
        popup.menuPanels = new List<UIMenuPanel>();
        GameObject overview = Prefabs.Panel("OverviewPanel", root.transform, popup, false);
        popup.overviewPanel = overview.GetComponent<UIMenuPanel>();
        Transform o = overview.transform;
        TextMeshProUGUI Text(string name) => Prefabs.Label(name, o, "");
        (popup.gameTitle, popup.builderName, popup.playCount, popup.roomCount) = (Text("GameTitle"), Text("BuilderName"), Text("PlayCount"), Text("RoomCount"));
        (popup.publishDate, popup.hero, popup.locale, popup.likesCount) = (Text("PublishDate"), Text("Hero"), Text("Locale"), Text("LikesCount"));
        (popup.outline, popup.plusButton) = (Scenes.Image("Outline", o, 1f).GetComponent<Image>(), Scenes.Image("PlusButton", o, 1f).GetComponent<Image>());
        UIButton Button(string name, Transform parent, string label = null)
        {
            var button = Prefabs.Button<UIButton>(name, parent);
            if (label != null) Prefabs.Label("Label", button.transform, label);
            return button;
        }
        (popup.viewMapButton, popup.playGameButton, popup.shareButton) = (Button("ViewMapButton", o), Button("PlayGameButton", o), Button("ShareButton", o));
        (popup.addToFavoritesButton, popup.reportFlagButton, popup.followButton) =
            (Button("AddToFavoritesButton", o, "Add to Favorites"), Button("ReportFlagButton", o), Button("FollowButton", o));
        UIMenuPanel Panel(string name) => Prefabs.Panel(name, root.transform, popup, true).GetComponent<UIMenuPanel>();
        (popup.gameMapPanel, popup.shareGamePanel, popup.reportGamePanel, popup.deleteGamePanel) =
            (Panel("GameMapPanel"), Panel("ShareGamePanel"), Panel("ReportGamePanel"), Panel("DeleteGamePanel"));
        popup.copyLinkButton = Button("CopyLinkButton", popup.shareGamePanel.transform, "Copy Link");
        popup.reportButton = Button("ReportButton", popup.reportGamePanel.transform);
        return root;
    }

    // A cell: its background image, its number and its collider (the cell's size; the controller keeps only a row's first on).
    static GameObject Cell()
    {
        GameObject item = Prefabs.Box("ServerItem", null, 0f, 0f, CellSize.x, CellSize.y, typeof(Image), typeof(BoxCollider2D), typeof(ServerItem));
        item.GetComponent<BoxCollider2D>().size = CellSize;
        Scenes.UI("Number", item.transform, typeof(Text));
        return item;
    }

    // A 1000×400 view whose content (a grid of five columns, from the top) the controller fills; the trigger, a kinematic body,
    // lies along the view's top edge from half a row above it.
    static void BuildScroll()
    {
        GameObject canvas = Scenes.UI("Canvas", null, typeof(Canvas));
        GameObject view = Prefabs.Box("ServerScroll", canvas.transform, 0f, 0f, 1000f, 400f, typeof(Image), typeof(ScrollRect), typeof(ServerScrollController));
        var content = (RectTransform)Scenes.UI("Content", view.transform, typeof(GridLayoutGroup)).transform;
        (content.anchorMin, content.pivot, content.sizeDelta) = (new Vector2(0f, 1f), new Vector2(0.5f, 1f), Vector2.zero);
        var grid = content.GetComponent<GridLayoutGroup>();
        (grid.cellSize, grid.constraint, grid.constraintCount) = (CellSize, GridLayoutGroup.Constraint.FixedColumnCount, 5);
        var scroll = view.GetComponent<ScrollRect>();
        (scroll.content, scroll.horizontal) = (content, false);
        var controller = view.GetComponent<ServerScrollController>();
        (controller.viewport, controller.content, controller.grid, controller.itemPrefab) = ((RectTransform)view.transform, content, grid, Player.Prefab(ServerItemPath));
        controller.colorOptions = new[] { Color.red, Color.yellow, Color.green, Color.cyan, Color.magenta };
        GameObject trigger = Prefabs.Box("ScrollTrigger", view.transform, 0f, 350f, 1000f, 200f, typeof(BoxCollider2D), typeof(Rigidbody2D));
        (trigger.GetComponent<BoxCollider2D>().size, trigger.GetComponent<BoxCollider2D>().isTrigger) = (new Vector2(1000f, 200f), true);
        trigger.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        new GameObject("EventSystem", typeof(EventSystem));
    }
}

// Opens the older game-details popup on the newest game that the server lists, fetched whole with its owner, as the arcade's
// cells open a game's details.
public class GameDetailsOpener : MonoBehaviour
{
    public UIPopupIWallGameDetails popup;

    void Start()
    {
        ServerInterface.GetUrl("v2/games/newest", false, (didGet, list) =>
        {
            GameMeta[] games = didGet ? JsonUtility.FromJson<Newest>("{\"games\":" + list + "}").games : new GameMeta[0];
            if (games.Length == 0) return;
            ServerInterface.GetUrl("v2/games/" + games[0]._id + "?populate=owner", false, (ok, game) =>
            {
                if (ok) Instantiate(popup).game = new Game(game);
            });
        });
    }

    [Serializable]
    class Newest
    {
        public GameMeta[] games;
    }
}
