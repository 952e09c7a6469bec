/*
 * Loads each story map named by AssetManager.StoryGameIds and checks its structure. Each map needs
 * one to four levels, a blank cell at the hero's start and an end flag with the EndFlag behavior.
 * Each level's deco count must equal 169 minus its blank cells. All ten (locale, side) pairs must
 * differ, and the home game's start level must exist.
 */
using System.IO;
using System.Linq;
using GarvaRio;
using Xunit;

public class StoryMapTests : GameDataTest
{
    [Fact]
    public void EachStoryMapLoadsWithRoomsHeroStartAndEndFlag()
    {
        var missions = AssetManager.StoryGameIds.Select(id =>
        {
            var game = new Game(File.ReadAllText(StreamingAssets + "/GameMaps/" + id + ".json"));
            Assert.Equal(id, game.id);
            Assert.InRange(game.levels.Count, 1, 4);
            var start = game.heroStartPosition;
            Assert.Equal((byte)BlockColor.Blank, game.levels[start.levelLocationInWorld].wireframe[Utils.GetFlatIndexFromGridLocation(start.locationInBoard)]);
            Assert.True(game.gameEndFlag != WorldLocation.InvalidLocation());
            var flag = Assert.IsType<WhiteData>(game.levels[game.gameEndFlag.levelLocationInWorld].configData[game.gameEndFlag.locationInBoard]);
            Assert.Equal(StoryBehavior.EndFlag, flag.behavior);
            Assert.All(game.levels.Values, l => Assert.Equal(169 - l.TotalBlocksByColor(BlockColor.Blank), l.deco.Count));
            return (game.locale, game.side);
        }).ToList();
        Assert.Equal(10, missions.Distinct().Count());

        var home = new Game(File.ReadAllText(StreamingAssets + "/homeGame.json"));
        Assert.True(home.levels.ContainsKey(home.heroStartPosition.levelLocationInWorld));
    }
}
