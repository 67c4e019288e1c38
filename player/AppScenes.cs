/*
 * Builds the MoreApps and MoreGames scenes in code. Register adds a blank 300x300 sprite prefab
 * for each icon name, four store-button prefabs and two scene builders, so it has to run before
 * any of those names are asked for. Each scene builder calls Apps, which lays out a title and a
 * swipe panel, builds one app-card prefab with Card, and hands both to the scene component.
 */
using UnityEngine;
using static Kit;

/// <summary>
/// The MoreApps and MoreGames scenes: a swipe panel of app cards, each with its icon (a blank
/// placeholder) and the store buttons of this platform.
/// </summary>
public static class AppScenes
{
    /// <summary>
    /// Each name is registered as the prefab "AppIcons/" plus the name.
    /// </summary>
    static readonly string[] IconNames =
    {
        "SpellItIcon300x300", "KnoxsRoomIcon300x300", "BingoIcon300x300", "BandInHand300x300",
        "FiiiishIcon300x300", "TapTheBirdsIcon300x300", "PokerPuzzleIcon300x300", "2048FriendsIcon300x300",
    };

    public static void Register()
    {
        foreach (var icon in IconNames)
        {
            // The copy gives each deferred builder its own name to capture, instead of one loop
            // variable shared by all of them.
            string name = icon;
            Engine.RegisterPrefab("AppIcons/" + name, () =>
            {
                // The rect covers the whole blank texture and the pivot is its centre, so the
                // sprite is centred on whatever renderer shows it.
                var sprite = Sprite.Create(new Texture2D(300, 300) { name = name }, new Rect(0, 0, 300, 300), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            });
        }
        StoreButton("WindowsStoreAppButton", DownloadGameButton.StoreType.WindowsStore, "Windows Store");
        StoreButton("WindowsPhoneAppButton", DownloadGameButton.StoreType.WindowsPhone, "Windows Phone");
        StoreButton("GooglePlayAppButton", DownloadGameButton.StoreType.GooglePlayStore, "Google Play");
        StoreButton("IOSAppButton", DownloadGameButton.StoreType.AppleAppStore, "App Store");
        Engine.RegisterScene("MoreApps", () => Apps<MoreAppsScene>("MoreApps"));
        Engine.RegisterScene("MoreGames", () => Apps<MoreGamesScene>("MoreGames"));
    }

    /// <summary>
    /// The prefab is a root object holding one DownloadGameButton child with the store's label; the
    /// store type is set after the button is built.
    /// </summary>
    static void StoreButton(string prefab, DownloadGameButton.StoreType store, string label)
    {
        Engine.RegisterPrefab(prefab, () =>
        {
            var go = Obj(prefab);
            var b = Button<DownloadGameButton>("Button", go.transform, 0, 0, label);
            b.storeType = store;
            return go;
        });
    }

    /// <summary>
    /// A 5 by 7 card: icon 1.8 above the centre, then title and description, and an empty Buttons
    /// holder at y -2.4, z -0.1, handed to MoreGamesPanel as its buttons panel. The same
    /// SpriteRenderer goes to both AppIconLoader and the panel's iconSprite.
    /// </summary>
    static GameObject Card()
    {
        var card = Obj("AppCard");
        Box(card, 5f, 7f);
        Add<SwipePanelItem>(card);
        var icon = Obj("Icon", card.transform, 0, 1.8f);
        var renderer = Add<SpriteRenderer>(icon);
        Add<AppIconLoader>(icon, l => l.target = renderer);
        var buttons = Obj("Buttons", card.transform, 0, -2.4f, -0.1f);
        Add<MoreGamesPanel>(card, p =>
        {
            p.titleText = Shadowed("Title", card.transform, 0, 0.2f, "");
            p.descriptionText = Shadowed("Description", card.transform, 0, -0.8f, "");
            p.iconSprite = renderer;
            p.buttonsPanel = buttons;
        });
        return card;
    }

    /// <summary>
    /// Both scene types get the same panel and card prefab, but only MoreAppsScene gets the scene
    /// name; any other T gets none of these.
    /// </summary>
    static void Apps<T>(string name) where T : MonoBehaviour
    {
        Common();
        var root = Obj(name);
        // Only "MoreApps" is titled "More apps"; every other name is titled "More games".
        Text("Title", root.transform, 0, 5.5f, name == "MoreApps" ? "More apps" : "More games");
        var panel = OnlineScenes.Panel(root.transform, 0.5f);
        var card = Engine.BuildPrefab(Card);
        var scene = root.AddComponent<T>();
        var apps = scene as MoreAppsScene;
        if (apps != null) { apps.mainPanel = panel.gameObject; apps.panelPrefab = card; apps.SceneName = name; }
        var games = scene as MoreGamesScene;
        if (games != null) { games.mainPanel = panel.gameObject; games.panelPrefab = card; }
    }
}
