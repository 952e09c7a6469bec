// The prefab table: each prefab, by its Resources path, as the objects and components that its scripts need, with the
// references (serialized fields) that they read; and the shared assets (mixer groups, placeholder art) that they point at.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GarvaRio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Prefabs
{
    public const string Persistent = "PersistentPrefab";

    // The mixer's groups in SoundManager's channel order: editor effects, game effects, music, music cross-fade.
    public static AudioMixerGroup[] MixChannels;
    static Texture2D blank;

    public static void RegisterAll()
    {
        var mixer = new AudioMixer { name = "Mixer" };
        MixChannels = new[] { "EditorSFX", "GameSFX", "Music", "MusicCrossFade" }.Select(n => new AudioMixerGroup(n, mixer)).ToArray();
        blank = new Texture2D(2, 2) { name = "Blank" };
        RegisterPopups();
        RegisterAccount();
        BuilderScene.RegisterPrefabs();
        Player.RegisterPrefab(Persistent, PersistentPrefab);
        Player.RegisterPrefab(HeroPath, HeroPrefab);
        RegisterGameplay();
        RegisterHome();
    }

    // The managers on one root (PersistController's RequireComponents add the others before it), and the persistent canvases.
    // The hero and locale thumbnails are blank sprites named after their fields.
    static GameObject PersistentPrefab()
    {
        var root = new GameObject("PersistentPrefab", typeof(PersistController));
        var assets = root.GetComponent<AssetManager>();
        assets.palette = new Texture2D(2, 2) { name = "Palette" };
        foreach (FieldInfo f in typeof(AssetManager).GetFields())
            if (f.FieldType == typeof(Sprite)) f.SetValue(assets, Art(f.Name));
            else if (f.FieldType == typeof(CharacterSpriteSet))
            {
                string hero = f.Name.Replace("Sprites", "");
                f.SetValue(assets, new CharacterSpriteSet(Art(hero + "_jabbas"), Art(hero + "_mosEisley"), Art(hero + "_hoth"), Art(hero + "_deathStar"), Art(hero + "_endor")));
            }

        var sound = root.GetComponent<SoundManager>();
        sound.mixChannels = MixChannels;
        sound.mainThemeChannel = MixChannels[2];
        sound.crossFadeChannel = MixChannels[3];
        sound.currentlyPlaying = new List<AudioSource>();
        sound.mainTheme = Clip("MainTheme", 120);
        sound.mainThemeIntro = Clip("MainThemeIntro", 30);
        sound.builderMusic = Clip("BuilderMusic", 60);
        sound.arcadeMusic = Clip("ArcadeMusic", 60);
        sound.storySelectMusic = Clip("StorySelectMusic", 60);
        sound.localeMapForLevelMusic = new[] { Locale.TatooineA, Locale.TatooineB, Locale.HothA, Locale.EndorA, Locale.DeathStarA };
        sound.levelMusic = sound.localeMapForLevelMusic.Select(l => Clip(l + "Music", 60)).ToArray();

        GameObject clash = Scenes.UI("ClashCanvas", root.transform, typeof(Canvas), typeof(ClashCanvas));
        clash.GetComponent<Canvas>().sortingOrder = 100;
        var curtain = clash.GetComponent<ClashCanvas>();
        curtain.leftPanel = (RectTransform)Scenes.UI("LeftPanel", clash.transform, typeof(Image)).transform;
        curtain.rightPanel = (RectTransform)Scenes.UI("RightPanel", clash.transform, typeof(Image)).transform;

        GameObject overlay = Scenes.UI("OverlayCanvas", root.transform, typeof(Canvas), typeof(OverlayController));
        var overlayController = overlay.GetComponent<OverlayController>();
        overlayController.canvas = overlay.GetComponent<Canvas>();
        overlayController.canvas.renderMode = RenderMode.ScreenSpaceCamera;
        overlayController.canvas.sortingOrder = 50;
        Badge(Scenes.UI("HeaderBar", overlay.transform, typeof(HeaderBar)).transform);
        GameObject dimmer = Scenes.Image("Overlay", overlay.transform, 0.5f);
        dimmer.AddComponent<UIOverlay>();
        dimmer.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
        dimmer.SetActive(false);
        overlayController.ui = dimmer.GetComponent<UIOverlay>();
        GameObject popups = Scenes.UI("PopupMaster", overlay.transform, typeof(PopupMaster));
        GameObject loading = Scenes.Image("LoadingIndicator", popups.transform, 1f);
        loading.SetActive(false);
        popups.GetComponent<PopupMaster>().loadingIndicator = loading;
        GameObject navMenu = Scenes.UI("NavMenu", overlay.transform, typeof(UINavMenu));
        navMenu.GetComponent<UINavMenu>().settingsButton = Scenes.Image("Settings", navMenu.transform, 1f).AddComponent<UIButton>();
        navMenu.GetComponent<UINavMenu>().helpButton = Scenes.Image("Help", navMenu.transform, 1f).AddComponent<UIButton>();
        overlayController.keyboardPrefab = Player.Prefab(BuilderScene.KeyboardPath);
        OverlayParts(overlayController, popups.transform);
        return root;
    }

    // Placeholder art and sound: a blank sprite and a silent clip of the given length, named as the assets they stand for.
    public static Sprite Art(string name)
    {
        Sprite s = Sprite.Create(blank, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds * 44100, 2, 44100, false);
}
