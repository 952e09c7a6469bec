/*
 * Decodes the locale themes from their atlases in the streaming assets and checks the boards,
 * animations and skins they yield. It then checks how a level applies auto skins and how malformed
 * slice names are rejected. Themes are looked up by the locale's int value, and each theme splits
 * its skins, decals and enemies by light or dark side. The auto-skin test lays out a level from
 * text rows and compares each cell's deco by reference with the skin for its color and place.
 */
using System;
using System.IO;
using System.Linq;
using GarvaRio;
using Xunit;

public class ThemeTests : GameDataTest
{
    static readonly Locale[] Locales = { Locale.TatooineA, Locale.TatooineB, Locale.HothA, Locale.EndorA, Locale.DeathStarA };

    [Fact]
    public void EachLocaleThemeDecodesFromItsAtlas()
    {
        var themes = new Themes(StreamingAssets + "/Themes/");
        foreach (var locale in Locales)
        {
            var theme = themes.lookup[(int)locale];
            Assert.Equal(locale, theme.locale);
            // Each background board holds one color byte per level pixel, so its length must be
            // Consts.PIXELS_PER_LEVEL.
            Assert.Equal(Consts.PIXELS_PER_LEVEL, theme.gameBackgrounds[0].colors.Length);
            Assert.All(theme.roomBackgrounds, b => Assert.Equal(Consts.PIXELS_PER_LEVEL, b.colors.Length));
            foreach (var side in new[] { Project.Side.Light, Project.Side.Dark })
            {
                Assert.All(theme.GetEnemiesForSide(side), e => Assert.NotEmpty(e.states[AnimationOption.Idle].boards));
                var skins = theme.GetAutoSkinsForSide(side);
                // Cut from below the backgrounds of a non-square atlas: only right if rows are read from the bottom.
                Assert.All(skins[(int)BlockColor.Green].Skip(1), p => Assert.All(p.GetDeco(), b => Assert.Equal((byte)BlockColor.Green, b)));
                Assert.Equal(2, ((Animation)skins[(int)BlockColor.Yellow][(int)DecoPosition.Island]).boards.Count);
                var decals = theme.GetDecalsForSide(side);
                // Orange decals are keyed 5000 to 5006 and pink ones 6000 to 6003, since
                // Enumerable.Range takes a start and a count. The keys are sorted first, so their
                // order in the collection doesn't matter.
                Assert.Equal(Enumerable.Range(5000, 7), decals[(int)BlockColor.Orange].Keys.OrderBy(k => k));
                Assert.Equal(Enumerable.Range(6000, 4), decals[(int)BlockColor.Pink].Keys.OrderBy(k => k));
                Assert.Equal(3, ((Animation)decals[(int)BlockColor.Yellow][4100]).boards.Count);
            }
            // Each locale's crate image must decode to a board whose cells are all pink.
            var crate = new Board(File.ReadAllBytes(StreamingAssets + "/Themes/Crates/" + locale + ".png"));
            Assert.All(crate.colors, b => Assert.Equal((byte)BlockColor.Pink, b));
        }
        Assert.Equal(10, themes.lookup[(int)Locale.EndorA].roomBackgrounds.Length);
    }

    [Fact]
    public void AnAtlasWhoseAutoSkinsEndOnAnAnimationStillDecodes()
    {
        var path = StreamingAssets + "/Themes/TatooineA";
        var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(path + ".json"));
        var frames = (Newtonsoft.Json.Linq.JArray)json["frames"];
        // The light coin's two frames moved behind every other slice.
        foreach (var frame in frames.Where(f => ((string)f["filename"]).StartsWith("AutoSkin_Animation_Light")).ToList())
        {
            // ToList takes a copy, so frames can be removed and re-added inside the loop. Each one
            // is added back at the end of the array.
            frame.Remove();
            frames.Add(frame);
        }
        // The theme is built from the edited JSON and the unchanged atlas bytes, so only the frame
        // order differs from the real asset.
        var theme = new Theme(new ThemeInfo("TatooineA", json.ToString(), File.ReadAllBytes(path + ".bytes")));
        Assert.Equal(2, ((Animation)theme.lightSideAutoskins[(int)BlockColor.Yellow][(int)DecoPosition.Island]).boards.Count);
    }

    [Fact]
    public void AutoSkinGivesEachCellTheSkinForItsPlace()
    {
        var skins = ThemeOf(Locale.HothA).GetAutoSkinsForSide(Project.Side.Light);
        var level = new Level(Room(
            "GGG.G........",
            "GGG.G.GGG....",
            "GGG.G......RG",
            "...........R."));
        // A red island deco is placed by hand at column 0, row 1. SetAutoSkinAndKeepDeco must
        // leave it, while SetAutoSkin below overwrites it with green BottomLeft.
        var kept = new GridLocation(0, 1);
        level.deco[kept] = skins[(int)BlockColor.Red][(int)DecoPosition.Island];
        level.SetAutoSkinAndKeepDeco(skins);
        Assert.Same(skins[(int)BlockColor.Red][(int)DecoPosition.Island], level.deco[kept]);

        level.SetAutoSkin(skins);
        // Rows count from the bottom: the first text row is row 3 and the last is row 0. So the
        // top-left G is (0, 3) with TopLeft, and the lone G on the third text row is (12, 1) with
        // Island.
        var expected = new (int c, int r, BlockColor color, DecoPosition position)[]
        {
            (0, 3, BlockColor.Green, DecoPosition.TopLeft), (1, 3, BlockColor.Green, DecoPosition.TopMiddle), (2, 3, BlockColor.Green, DecoPosition.TopRight),
            (0, 2, BlockColor.Green, DecoPosition.LeftMiddle), (1, 2, BlockColor.Green, DecoPosition.Middle), (2, 2, BlockColor.Green, DecoPosition.RightMiddle),
            (0, 1, BlockColor.Green, DecoPosition.BottomLeft), (1, 1, BlockColor.Green, DecoPosition.BottomMiddle), (2, 1, BlockColor.Green, DecoPosition.BottomRight),
            (4, 3, BlockColor.Green, DecoPosition.VTop), (4, 2, BlockColor.Green, DecoPosition.VMiddle), (4, 1, BlockColor.Green, DecoPosition.VBottom),
            (6, 2, BlockColor.Green, DecoPosition.HLeft), (7, 2, BlockColor.Green, DecoPosition.HMiddle), (8, 2, BlockColor.Green, DecoPosition.HRight),
            (12, 1, BlockColor.Green, DecoPosition.Island),
            // Red has no VTop or VBottom skin, so its cells fall back to its Island skin.
            (11, 1, BlockColor.Red, DecoPosition.Island), (11, 0, BlockColor.Red, DecoPosition.Island),
        };
        foreach (var (c, r, color, position) in expected)
        {
            Assert.Same(skins[(int)color][(int)position], level.deco[new GridLocation(c, r)]);
        }
        // Matching counts show that blank cells get no deco at all.
        Assert.Equal(expected.Length, level.deco.Count);
    }

    [Theory]
    [InlineData("AutoSkin_Board_Neutral_Green_Top_302.png")]
    [InlineData("Decal_Board_Neutral_Orange_None.png")]
    [InlineData("AutoSkin_Enemy_Dark_Stormtrooper_Idle_x_8.png")]
    [InlineData("AutoSkin_Level_Dark_Green_Island_3.png")]
    [InlineData("AutoSkin_Board_Dark_3_Island_3.png")]
    public void MalformedFrameNamesGiveSlicesThatThemesSkip(string name)
    {
        // Whichever part of the name is malformed, the slice ends with a type outside SliceType
        // and an option index of -1.
        var slice = new Slice(new Frame { filename = name });
        Assert.False(Enum.IsDefined(typeof(SliceType), slice.type));
        Assert.Equal(-1, slice.optionIndex);
    }
}
