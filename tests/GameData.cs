using System;
using System.Collections.Generic;
using System.IO;
using GarvaRio;
using UnityEngine;

/// <summary>
/// What AssetManager's accessor and save/delete methods do, over the shipped themes.
/// </summary>
class TestAccessor : IProjectAccessor, ISaveDelete
{
    Theme T(Locale l) => AssetManager.GameThemes.lookup[(int)l];

    public Project GetProject(Locale l, Project.Side s, int i)
    {
        Project p;
        (s == Project.Side.Light ? T(l).lightSideProjects : T(l).darkSideProjects).TryGetValue(i, out p);
        return p;
    }

    public Dictionary<int, Project> GetProjectLookup(Locale l, Project.Side s) => s == Project.Side.Dark ? T(l).lightSideProjects : T(l).darkSideProjects;
    public Background GetBackground(Locale l) => T(l) == null || T(l).gameBackgrounds.Length == 0 ? null : T(l).gameBackgrounds[0];
    public Background GetLevelBackground(Locale l, int o) => T(l) == null || o == -1 || o >= T(l).roomBackgrounds.Length ? null : T(l).roomBackgrounds[o];
    public int GetBackgroundChoice(Locale l, int id) => T(l) == null ? -1 : Array.FindIndex(T(l).roomBackgrounds, b => b.id == id);
    public void Save(Project p) { }
    public void Delete(Project p) { }
}

/// <summary>
/// Each test starts the engine afresh over its own data folder, with the project hooks set as
/// AssetManager.init sets them.
/// </summary>
public abstract class GameDataTest : IDisposable
{
    static Themes _themes;
    readonly string _dataDir = Directory.CreateTempSubdirectory().FullName;

    protected static string StreamingAssets => Application.streamingAssetsPath;

    protected GameDataTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", _dataDir);
        // No sheet service unless a test starts one: the boot's sheet download fails at once.
        Environment.SetEnvironmentVariable("GAME_SHEET_URL", "http://127.0.0.1:9/");
        UnityEngine.StandIn.Player.Reset();
        Project.BaseStoragePath = Application.persistentDataPath + "/";
        var accessor = new TestAccessor();
        Project.Accessor = accessor;
        Project.Manager = accessor;
        AssetManager.GameThemes = _themes ??= new Themes(StreamingAssets + "/Themes/");
    }

    protected static Theme ThemeOf(Locale locale) => AssetManager.GameThemes.lookup[(int)locale];

    /// <summary>
    /// A room from rows of letters, top row first: R O Y G B P K W for Red to White, '.' blank.
    /// </summary>
    protected static byte[] Room(params string[] rows)
    {
        var bytes = AssetUtilities.CreateEmptyWireframe();
        for (int i = 0; i < rows.Length; i++)
        {
            for (int c = 0; c < 13; c++)
            {
                int color = "ROYGBPKW".IndexOf(rows[i][c]);
                if (color >= 0) bytes[(rows.Length - 1 - i) * 13 + c] = (byte)color;
            }
        }
        return bytes;
    }

    public void Dispose()
    {
        Directory.Delete(_dataDir, true);
    }
}
