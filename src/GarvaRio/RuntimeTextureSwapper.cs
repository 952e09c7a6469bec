/*
 * Swaps sprites at runtime for ones cut from a UI atlas picked by screen size. At start,
 * RuntimeTextureSwapper builds a TextureSwapper, which loads the atlas texture and its sheet. It
 * maps each frame filename to a bottom-based Rect, then replaces the sprite of every Image found
 * in the scene. Lookup keys come from the current sprite name, with its sd, hd or retina suffix
 * set to the chosen quality.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

namespace GarvaRio
{
    public class RuntimeTextureSwapper : MonoBehaviour
    {
        void Start()
        {
            TextureSwapper swapper = new TextureSwapper();
            swapper.ReplaceSprites();
        }
    }

    public class TextureSwapper
    {
        Texture2D atlasTexture;

        Dictionary<string, Rect> atlasSprites;

        public TextureSwapper() {
            string uiAtlasPath = "UITexture/";
            // The same path loads both the atlas texture and its sheet text. Resources.Load picks
            // the asset by the requested type.
            string atlasPath = uiAtlasPath + "ui-" + TranslateResolution();

            atlasTexture = Resources.Load<Texture2D>(atlasPath);
            TextAsset atlasSheetText = Resources.Load<TextAsset>( atlasPath );
            TPSheet sheetAtlas = new TPSheet(atlasSheetText.text);
            atlasSprites = ParseRectangles(sheetAtlas);
            Debug.Log("Loaded texture from atlas " + atlasPath);
        }

        public void ReplaceSprites() {
            Image[] images = UnityEngine.Object.FindObjectsOfType<Image>();

            foreach (var image in images)
            {
                // Images without a sprite are skipped.
                if (image.sprite == null) {
                    continue;
                }
                // A sprite name with no matching frame is logged and that image keeps its sprite.
                string key = BuildName(image.sprite.name, TranslateResolution());
                if(!atlasSprites.ContainsKey(key)) {
                    Debug.LogError("Could not find sprite to replace by key " + key);
                    continue;
                }
                Rect rect = atlasSprites[key];
                // The new sprite's pivot is Vector2.zero, the bottom-left corner.
                image.sprite = Sprite.Create(atlasTexture, rect, Vector2.zero);
            }
        }

        public static string BuildName(string name, string desiredQuality) {
            // For "play-hd" with "sd", the split ["play","hd"] becomes "play-sd.png". Names
            // without one of these suffixes just gain ".png".
            if(name.EndsWith("-sd") || name.EndsWith("-hd") || name.EndsWith("-retina") ) {
                string[] split = name.Split('-');
                split[split.Length - 1] = desiredQuality;
                return String.Join("-", split) + ".png";
            }
            return name +".png";
        }
        static string TranslateResolution()
        {
            // Uses the shorter screen side. For 1920x1080 that is 1080, which gives "hd"; 721 to
            // 1080 is hd and anything above is retina.
            int resMin = Math.Min(Screen.width, Screen.height);
            if(resMin <= 720)
            { 
                return "sd";
            }
            else if(resMin <= 1080)
            { 
                return "hd";
            }
            else
            { 
                return "retina";
            }
        }

        Dictionary<string, Rect> ParseRectangles(TPSheet sheet) {
            Dictionary<string, Rect> spriteRectPairs = new Dictionary<string, Rect>();
            foreach (Frame frame in sheet.frames) {
                string spriteName = frame.filename;
                Rect spriteRect = createRect(frame.frame, atlasTexture.height);
                // Dictionary.Add throws if two frames share a filename.
                spriteRectPairs.Add(spriteName, spriteRect);
            }

            return spriteRectPairs;
        }
        static Rect createRect(SpriteInfo frame, int textureHeight) {
            int x = frame.x;
            int y = frame.y;
            int w = frame.w;
            int h = frame.h;

            // Sheet y counts from the top, while texture rects count from the bottom. With height
            // 1024, y 10 and h 50, this gives 964.
            int translatedY = textureHeight - y - h;
            return new Rect(x, translatedY, w, h);
        }
    }
}
