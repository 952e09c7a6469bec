/*
 * Keeps every sprite under the Resources folder Sprites/BoardSprites on a stack. Spawn hands
 * sprites out and DeSpawn takes them back.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BoardSpriteManager
{
    private static Sprite[] _SpriteArray;
    private static Stack<Sprite> _Pool;

    public static readonly string BoardSpriteSavePath;

    static BoardSpriteManager()
    {
        BoardSpriteSavePath = "_GameBuilder/MapBuilder/Resources/Sprites/BoardSprites";
        _SpriteArray = Resources.LoadAll<Sprite>("Sprites/BoardSprites");
        _Pool = new Stack<Sprite>(_SpriteArray);
    }

    public static Sprite Spawn()
    {
        // Stack.Pop throws once all sprites are out.
        return _Pool.Pop();
    }

    public static void DeSpawn(Sprite sprite)
    {
        _Pool.Push(sprite);
    }

    public static void WakeUp()
    {

    }
}
