// Temporary: Game.GetTheme reads AssetManager.GameThemes, and AssetManager.cs does not build until its
// boot-chain classes come. Delete this file when AssetManager.cs comes off Game.csproj's exclusion list.
using GarvaRio;

public class AssetManager
{
    public static Themes GameThemes;
    public static int[] StoryGameIds = new[]
    {
        1495125859, 1495125860, 1495126539, 1495126540, 1499718437, 1499718438, 1502490643,
        1502490953, 1502490989, 1502491087
    };
}
