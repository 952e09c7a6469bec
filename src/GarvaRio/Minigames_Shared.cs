/*
 * Renders level, board, background and wireframe data, held as one palette-index byte per pixel,
 * into Unity textures and sprite regions. The indices are either loaded raw into single-byte alpha
 * textures or turned into Color32 values whose alpha carries the index; SetTextureFromGame instead
 * maps them through a supplied palette texture. Drawing a level first composes the whole level in
 * a shared byte buffer through SetBufferDataForLevel, which lays down the background and then
 * stamps each wireframe-selected project's tile over it. The methods share static scratch buffers
 * built once by the static constructor, so a call overwrites what earlier calls left there. A
 * small RectPosition struct pairs a direction and position with the pivot derived from that
 * direction.
 */
using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// Holds a placement whose pivot is derived from its direction when built through the
    /// constructor; a default-constructed value leaves pivot at zero.
    /// </summary>
    public struct RectPosition
    {
        public Direction dir;
        public Vector2 pos;
        public Vector2 pivot;

        public RectPosition(Direction _dir, Vector2 _pos)
        {
            dir = _dir;
            pos = _pos;
            pivot = Utils.GetPivotFromDirection(_dir);
        }
    }

    /// <summary>
    /// Static helpers that turn palette-index bytes into texture pixels. The buffers are sized from
    /// Consts, so every byte array passed in must hold at least as many entries as the loops read.
    /// </summary>
    public static class TextureUtils
    {
        private static bool CopySupported = false;

        private static Texture2D _BufferTex169x169;
        private static Texture2D _BoardBufferTex;

        /// <summary>
        /// Level-size scratch colors, filled from _ByteBuffer169x169 before being written to a
        /// sprite region.
        /// </summary>
        private static Color32[] _ColorBuffer169x169;
        /// <summary>
        /// Board-size scratch colors, reused for every tile drawn by the board, wireframe and
        /// project methods.
        /// </summary>
        private static Color32[] _BoardColorBuffer;

        /// <summary>
        /// Composed palette indices of one level, row-major with PIXELS_WIDE_PER_LEVEL entries per
        /// row; SetBufferDataForLevel rebuilds it on each call.
        /// </summary>
        private static byte[] _ByteBuffer169x169;
        /// <summary>
        /// Holds the background pixels under one board tile, cropped row by row, while a project is
        /// composited over them.
        /// </summary>
        private static byte[] _BoardByteBuffer;

        /// <summary>
        /// Maps each byte from 0 to 255 to black with that byte as alpha, so a Color32 carries a
        /// palette index in its alpha channel; index 7, for example, becomes (0,0,0,7).
        /// </summary>
        private static Color32[] _PaletteColors;
        /// <summary>
        /// Level-size array prefilled with the blank palette color, so resets copy it instead of
        /// looping.
        /// </summary>
        private static Color32[] _BlankColors169x169;

        /// <summary>
        /// The palette lookup must be built first, because InitLevelBuffers reads the blank entry
        /// from it to prefill _BlankColors169x169; running them in the other order would index a
        /// null array.
        /// </summary>
        static TextureUtils()
        {
            CopySupported = false;
            InitPaletteColorsLookup();
            InitLevelBuffers();
            InitBoardBuffers();
        }

        /// <summary>
        /// Point filtering stops sampling from interpolating between neighbouring texels, whose
        /// values here are indices rather than shades.
        /// </summary>
        private static void InitLevelBuffers()
        {
            _BufferTex169x169 = new Texture2D(Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, TextureFormat.Alpha8, false);
            _BufferTex169x169.filterMode = FilterMode.Point;
            _ColorBuffer169x169 = new Color32[Consts.PIXELS_PER_LEVEL];
            _BlankColors169x169 = new Color32[Consts.PIXELS_PER_LEVEL];

            var blankColor = _PaletteColors[(int)BlockColor.Blank];
            for (int i = 0; i < _BlankColors169x169.Length; i++)
            {
                _BlankColors169x169[i] = blankColor;
            }

            _ByteBuffer169x169 = new byte[Consts.PIXELS_PER_LEVEL];
        }

        private static void InitBoardBuffers()
        {
            _BoardBufferTex = new Texture2D(Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, TextureFormat.Alpha8, false);
            _BoardBufferTex.filterMode = FilterMode.Point;
            _BoardColorBuffer = new Color32[Consts.PIXELS_PER_BOARD];
            _BoardByteBuffer = new byte[Consts.PIXELS_PER_BOARD];
        }


        private static void InitPaletteColorsLookup()
        {
            _PaletteColors = new Color32[0x100];
            // The bound is inclusive, so all 256 byte values, 255 included, get an entry; any byte
            // read from level data is therefore a valid index into the lookup.
            for (int b = 0; b <= 0xff; b++)
            {
                _PaletteColors[b] = new Color32(0, 0, 0, (byte)b);
            }
        }

        /// <summary>
        /// Fills with the blank index; used both for level composition and as the empty result of
        /// GetPixelsForLevelAtLocation.
        /// </summary>
        public static void SetPixelBufferToBlank(byte[] buffer)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = (byte)BlockColor.Blank;
            }
        }

        /// <summary>
        /// Color counterpart of SetPixelBufferToBlank, using the alpha-coded blank entry.
        /// </summary>
        public static void SetColorBufferToBlank(Color32[] colors)
        {
            var blank = _PaletteColors[(int)BlockColor.Blank];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = blank;
            }
        }

        /// <summary>
        /// Composes the level into _ByteBuffer169x169 and uploads those bytes unchanged.
        /// LoadRawTextureData takes them as the texture's own pixel data, so the texture must be a
        /// one-byte-per-pixel format sized to a level. Passing applyChanges false lets callers
        /// batch several writes before one Apply upload.
        /// </summary>
        public static void SetTextureFromLevel(Level level, Texture2D texture, bool applyChanges)
        {
            SetBufferDataForLevel(level);

            texture.LoadRawTextureData(_ByteBuffer169x169);
            if (applyChanges)
            {
                texture.Apply();
            }
        }

        /// <summary>
        /// Unlike the other methods, each index is looked up in the supplied palette texture's
        /// pixels, giving real colors, so the palette must hold an entry for every index present.
        /// The level at row 2, column 5 is written starting at x = 5 × PIXELS_WIDE_PER_LEVEL, y = 2
        /// × PIXELS_WIDE_PER_LEVEL. Grid cells with no entry in game.levels are left untouched, and
        /// Apply always runs.
        /// </summary>
        public static void SetTextureFromGame(Game game, Texture2D texture, Texture2D palette)
        {
            Color32[] paletteColors = palette.GetPixels32();

            foreach (var kvp in game.levels)
            {
                SetBufferDataForLevel(kvp.Value);
                for (int i = 0; i < _ColorBuffer169x169.Length; i++)
                {
                    _ColorBuffer169x169[i] = paletteColors[_ByteBuffer169x169[i]];
                }
                texture.SetPixels32(kvp.Key.c * Consts.PIXELS_WIDE_PER_LEVEL, kvp.Key.r * Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, _ColorBuffer169x169);
            }
            texture.Apply();
        }

        public static void SetSpriteFromLevel(Level level, Sprite sprite, bool applyChanges)
        {
            // The sprite's rect origin in its atlas texture is where the level block is written.
            var x = (int)sprite.rect.x;
            var y = (int)sprite.rect.y;
            if (CopySupported)
            {
                SetTextureFromLevel(level, _BufferTex169x169, false);
                Graphics.CopyTexture(_BufferTex169x169, 0, 0, 0, 0, Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, sprite.texture, 0, 0, x, y);
            }
            else
            {
                // This path converts the composed indices to alpha-coded colors and writes them
                // with SetPixels32.
                SetBufferDataForLevel(level);

                for (int i = 0; i < _ColorBuffer169x169.Length; i++)
                {
                    _ColorBuffer169x169[i] = _PaletteColors[_ByteBuffer169x169[i]];
                }
                sprite.texture.SetPixels32(x, y, Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, _ColorBuffer169x169);
            }

            if (applyChanges)
            {
                sprite.texture.Apply();
            }
        }

        /// <summary>
        /// Draws each level's wireframe as one board-sized tile at that level's place in a 13 by 13
        /// grid of levels. The wireframe is read for PIXELS_PER_BOARD entries here.
        /// </summary>
        public static void SetWireframeForGame(Game game, Texture2D texture, bool applyChanges)
        {
            for (int r = 0; r < 13; r++)
            {
                for (int c = 0; c < 13; c++)
                {
                    GridLocation loc = new GridLocation(r, c);
                    Level lvl = null;
                    // TryGetValue leaves lvl null for a missing location, which selects the blank
                    // branch below.
                    game.levels.TryGetValue(loc, out lvl);
                    for (int i = 0; i < _BoardColorBuffer.Length; i++)
                    {
                        if (lvl != null)
                        {
                            _BoardColorBuffer[i] = _PaletteColors[lvl.wireframe[i]];
                        }
                        else
                        {
                            _BoardColorBuffer[i] = _PaletteColors[(int)BlockColor.Blank];
                        }
                        texture.SetPixels32(loc.c * Consts.PIXELS_WIDE_PER_BOARD, loc.r * Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, _BoardColorBuffer);
                    }
                }
            }

            if (applyChanges)
            {
                texture.Apply();
            }
        }

        /// <summary>
        /// Same layout as SetWireframeForGame, but Yellow, Pink and Purple wireframe entries are
        /// drawn as blank, so only the other kinds show on the map. Apply always runs.
        /// </summary>
        public static void SetWireframeForGameplayMap(Game game, Texture2D texture)
        {
            for (int r = 0; r < 13; r++)
            {
                for (int c = 0; c < 13; c++)
                {
                    GridLocation loc = new GridLocation(r, c);
                    Level lvl = null;
                    game.levels.TryGetValue(loc, out lvl);
                    for (int i = 0; i < _BoardColorBuffer.Length; i++)
                    {
                        if (lvl != null)
                        {
                            BlockColor b = ((BlockColor)lvl.wireframe[i]);
                            switch (b)
                            {
                                case BlockColor.Yellow:
                                case BlockColor.Pink:
                                case BlockColor.Purple:
                                    _BoardColorBuffer[i] = _PaletteColors[(byte)BlockColor.Blank];
                                    break;
                                default:
                                    _BoardColorBuffer[i] = _PaletteColors[(byte)b];
                                    break;
                            }

                        }
                        else
                        {
                            _BoardColorBuffer[i] = _PaletteColors[(int)BlockColor.Blank];
                        }
                    }
                    // The tile is written once it is complete, at the level's grid cell scaled by
                    // the board width.
                    texture.SetPixels32(loc.c * Consts.PIXELS_WIDE_PER_BOARD, loc.r * Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, _BoardColorBuffer);
                }
            }

            texture.Apply();
        }

        /// <summary>
        /// Copies a board's index bytes as alpha-coded colors into the board-sized area at the
        /// sprite's rect origin. board.colors must hold at least PIXELS_PER_BOARD entries.
        /// </summary>
        public static void SetSpriteFromBoard(Board board, Sprite sprite, bool applyChanges)
        {
            var x = (int)sprite.rect.x;
            var y = (int)sprite.rect.y;

            for (int i = 0; i < _BoardColorBuffer.Length; i++)
            {
                _BoardColorBuffer[i] = _PaletteColors[board.colors[i]];
            }
            sprite.texture.SetPixels32(x, y, Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, _BoardColorBuffer);

            if (applyChanges)
            {
                sprite.texture.Apply();
            }
        }

        /// <summary>
        /// Raw-byte overload of the same operation, for index data not held in a Board; bytes needs
        /// at least PIXELS_PER_BOARD entries.
        /// </summary>
        public static void SetSpriteFromBoard(byte[] bytes, Sprite sprite, bool applyChanges)
        {
            var x = (int)sprite.rect.x;
            var y = (int)sprite.rect.y;

            for (int i = 0; i < _BoardColorBuffer.Length; i++)
            {
                _BoardColorBuffer[i] = _PaletteColors[bytes[i]];
            }
            sprite.texture.SetPixels32(x, y, Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, _BoardColorBuffer);

            if (applyChanges)
            {
                sprite.texture.Apply();
            }
        }

        /// <summary>
        /// Draws one project's tile into the texture at board cell (xCoordinate, yCoordinate) of
        /// the level, compositing it over the level background when there is one. The tile comes
        /// from the board itself, the first frame of an animation or the enemy's deco bytes.
        /// </summary>
        public static void SetProjectInLevel(int xCoordinate, int yCoordinate, Level level, Project p, Texture2D tex, bool applyChanges)
        {
            byte[] bytes = null;
            switch (p.type)
            {
                case ProjectType.Board:
                    bytes = ((Board)p).colors;
                    break;
                case ProjectType.Animation:
                    bytes = ((Animation)p).boards[0].colors;
                    break;
                case ProjectType.Enemy:
                    bytes = ((Enemy)p).GetDeco();
                    break;
            }

            // Cell coordinates become pixel offsets; for example, cell (2, 1) starts at pixel
            // column 2 × PIXELS_WIDE_PER_BOARD and row PIXELS_WIDE_PER_BOARD.
            xCoordinate *= Consts.PIXELS_WIDE_PER_BOARD;
            yCoordinate *= Consts.PIXELS_WIDE_PER_BOARD;

            if (level.levelBackground != null)
            {
                // Crops the background under the tile into _BoardByteBuffer in row-major order.
                // The background is PIXELS_WIDE_PER_LEVEL wide, so pixel (col, row) is at row ×
                // PIXELS_WIDE_PER_LEVEL + col.
                int _bRow = 0;
                for (int _row = yCoordinate; _row < yCoordinate + Consts.PIXELS_WIDE_PER_BOARD; _row++)
                {
                    for (int col = xCoordinate; col < xCoordinate + Consts.PIXELS_WIDE_PER_BOARD; col++)
                    {
                        _BoardByteBuffer[_bRow] = level.levelBackground.colors[_row * Consts.PIXELS_WIDE_PER_LEVEL + col];
                        _bRow++;
                    }
                }

                // Blank project pixels let the cropped background show through; every other index
                // replaces it.
                for (int p_bRow = 0; p_bRow < Consts.PIXELS_PER_BOARD; p_bRow++)
                {
                    var c = bytes[p_bRow];
                    if (c != (byte)BlockColor.Blank)
                    {
                        _BoardColorBuffer[p_bRow] = _PaletteColors[c];
                    }
                    else
                    {
                        _BoardColorBuffer[p_bRow] = _PaletteColors[_BoardByteBuffer[p_bRow]];
                    }
                }
            }
            else
            {
                // Without a background, the project's pixels are copied as they are, blank ones
                // included.
                for (int i = 0; i < Consts.PIXELS_PER_BOARD; i++)
                {
                    _BoardColorBuffer[i] = _PaletteColors[bytes[i]];
                }
            }
            tex.SetPixels32(xCoordinate, yCoordinate, Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, _BoardColorBuffer);

            if (applyChanges)
            {
                tex.Apply();
            }
        }

        /// <summary>
        /// Sprite overload of the method above. The compositing is the same, but the tile is
        /// written relative to the sprite's rect origin within its atlas texture rather than the
        /// texture's corner.
        /// </summary>
        public static void SetProjectInLevel(int xCoordinate, int yCoordinate, Level level, Project p, Sprite sprite, bool applyChanges)
        {
            byte[] bytes = null;
            switch (p.type)
            {
                case ProjectType.Board:
                    bytes = ((Board)p).colors;
                    break;
                case ProjectType.Animation:
                    bytes = ((Animation)p).boards[0].colors;
                    break;
                case ProjectType.Enemy:
                    bytes = ((Enemy)p).GetDeco();
                    break;
            }

            xCoordinate *= Consts.PIXELS_WIDE_PER_BOARD;
            yCoordinate *= Consts.PIXELS_WIDE_PER_BOARD;

            if (level.levelBackground != null)
            {
                int _bRow = 0;
                for (int _row = yCoordinate; _row < yCoordinate + Consts.PIXELS_WIDE_PER_BOARD; _row++)
                {
                    for (int col = xCoordinate; col < xCoordinate + Consts.PIXELS_WIDE_PER_BOARD; col++)
                    {
                        _BoardByteBuffer[_bRow] = level.levelBackground.colors[_row * Consts.PIXELS_WIDE_PER_LEVEL + col];
                        _bRow++;
                    }
                }

                for (int p_bRow = 0; p_bRow < Consts.PIXELS_PER_BOARD; p_bRow++)
                {
                    var c = bytes[p_bRow];
                    if (c != (byte)BlockColor.Blank)
                    {
                        _BoardColorBuffer[p_bRow] = _PaletteColors[c];
                    }
                    else
                    {
                        _BoardColorBuffer[p_bRow] = _PaletteColors[_BoardByteBuffer[p_bRow]];
                    }
                }
            }
            else
            {
                for (int i = 0; i < Consts.PIXELS_PER_BOARD; i++)
                {
                    _BoardColorBuffer[i] = _PaletteColors[bytes[i]];
                }
            }
            sprite.texture.SetPixels32((int)sprite.rect.x + xCoordinate, (int)sprite.rect.y + yCoordinate, Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, _BoardColorBuffer);

            if (applyChanges)
            {
                sprite.texture.Apply();
            }
        }

        /// <summary>
        /// Produces the board-sized tile a level shows at one cell, as alpha-coded colors. It is
        /// blank when there is neither a project nor a background; otherwise it is the background
        /// crop with the project's non-blank pixels laid over it, or the project alone.
        /// </summary>
        public static void GetPixelsForLevelAtLocation(GridLocation locationInLevel, Level level, Color32[] colorDataBuffer)
        {
            Project hover = level.GetProjectAtLocation(locationInLevel);
            // When both are missing the tile is blank. Returning here keeps the later branches
            // from reading a null project or background.
            if (hover == null && level.levelBackground == null)
            {
                SetColorBufferToBlank(colorDataBuffer);
                return;
            }

            byte[] bytes = null;
            if (hover != null)
            {
                switch (hover.type)
                {
                    case ProjectType.Board:
                        bytes = ((Board)hover).colors;
                        break;
                    case ProjectType.Animation:
                        bytes = ((Animation)hover).boards[0].colors;
                        break;
                    case ProjectType.Enemy:
                        bytes = ((Enemy)hover).GetDeco();
                        break;
                }
            }

            if (level.levelBackground != null)
            {
                // The column comes from c and the row from r, each scaled to pixels, matching the
                // crop in SetProjectInLevel.
                int p_col = locationInLevel.c * Consts.PIXELS_WIDE_PER_BOARD;
                int p_row = locationInLevel.r * Consts.PIXELS_WIDE_PER_BOARD;

                int _pRow = 0;
                for (int row = p_row; row < p_row + Consts.PIXELS_WIDE_PER_BOARD; row++)
                {
                    for (int col = p_col; col < p_col + Consts.PIXELS_WIDE_PER_BOARD; col++)
                    {
                        colorDataBuffer[_pRow] = _PaletteColors[level.levelBackground.colors[row * Consts.PIXELS_WIDE_PER_LEVEL + col]];
                        _pRow++;
                    }
                }

                // The overlay runs after the crop so that the project's non-blank pixels win.
                if (hover != null)
                {
                    for (int p_bRow = 0; p_bRow < Consts.PIXELS_PER_BOARD; p_bRow++)
                    {
                        var c = bytes[p_bRow];
                        if (c != (byte)BlockColor.Blank)
                        {
                            colorDataBuffer[p_bRow] = _PaletteColors[bytes[p_bRow]];
                        }
                    }
                }
            }
            else
            {
                // Reached only with a project and no background. All of the project's bytes are
                // converted, so colorDataBuffer must be at least that long.
                for (int i = 0; i < bytes.Length; i++)
                {
                    colorDataBuffer[i] = _PaletteColors[bytes[i]];
                }
            }
        }

        /// <summary>
        /// Byte form of the method above: it writes raw indices into pixelDataBuffer instead of
        /// colors.
        /// </summary>
        public static void GetPixelsForLevelAtLocation(GridLocation locationInLevel, Level level, byte[] pixelDataBuffer)
        {
            Project hover = level.GetProjectAtLocation(locationInLevel);
            if (hover == null && level.levelBackground == null)
            {
                SetPixelBufferToBlank(pixelDataBuffer);
                return;
            }

            byte[] bytes = null;
            if (hover != null)
            {
                switch (hover.type)
                {
                    case ProjectType.Board:
                        bytes = ((Board)hover).colors;
                        break;
                    case ProjectType.Animation:
                        bytes = ((Animation)hover).boards[0].colors;
                        break;
                    case ProjectType.Enemy:
                        bytes = ((Enemy)hover).GetDeco();
                        break;
                }
            }

            if (level.levelBackground != null)
            {
                int p_col = locationInLevel.c * Consts.PIXELS_WIDE_PER_BOARD;
                int p_row = locationInLevel.r * Consts.PIXELS_WIDE_PER_BOARD;

                int _pRow = 0;
                for (int row = p_row; row < p_row + Consts.PIXELS_WIDE_PER_BOARD; row++)
                {
                    for (int col = p_col; col < p_col + Consts.PIXELS_WIDE_PER_BOARD; col++)
                    {
                        pixelDataBuffer[_pRow] = level.levelBackground.colors[row * Consts.PIXELS_WIDE_PER_LEVEL + col];
                        _pRow++;
                    }
                }

                // Testing bytes rather than hover also skips the overlay when the project's type
                // selected no tile data.
                if (bytes != null)
                {
                    for (int p_bRow = 0; p_bRow < Consts.PIXELS_PER_BOARD; p_bRow++)
                    {
                        var c = bytes[p_bRow];
                        if (c != (byte)BlockColor.Blank)
                        {
                            pixelDataBuffer[p_bRow] = c;
                        }
                    }
                }
            }
            else
            {
                // CopyTo writes the project's bytes from index 0 and needs pixelDataBuffer to be
                // at least as long.
                bytes.CopyTo(pixelDataBuffer, 0);
            }
        }

        /// <summary>
        /// Blanks a level-sized area at the sprite's rect origin from the prefilled array, so no
        /// fill is needed per call.
        /// </summary>
        public static void ResetSpriteFromLevelToBlank(Sprite sprite, bool applyChanges)
        {
            sprite.texture.SetPixels32((int)sprite.rect.x, (int)sprite.rect.y, Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, _BlankColors169x169);

            if (applyChanges)
            {
                sprite.texture.Apply();
            }
        }

        /// <summary>
        /// Loads the background's indices as raw texture data. As with SetTextureFromLevel, the
        /// texture must be a one-byte-per-pixel, level-size texture.
        /// </summary>
        public static void SetTextureFromBackground(Background background, Texture2D texture, bool applyChanges)
        {
            texture.LoadRawTextureData(background.colors);
            if (applyChanges)
            {
                texture.Apply();
            }
        }

        /// <summary>
        /// Writes a background's indices into the level-size region at the sprite's rect origin.
        /// </summary>
        public static void SetSpriteFromBackground(Background background, Sprite sprite, bool applyChanges)
        {
            var bytes = background.colors;
            var x = (int)sprite.rect.x;
            var y = (int)sprite.rect.y;

            if (CopySupported)
            {
                _BufferTex169x169.LoadRawTextureData(bytes);
                Graphics.CopyTexture(_BufferTex169x169, 0, 0, 0, 0, Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, sprite.texture, 0, 0, x, y);
            }
            else
            {
                // Each index becomes an alpha-coded color before SetPixels32.
                for (int i = 0; i < _ColorBuffer169x169.Length; i++)
                {
                    _ColorBuffer169x169[i] = _PaletteColors[bytes[i]];
                }
                sprite.texture.SetPixels32(x, y, Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, _ColorBuffer169x169);
            }


            if (applyChanges)
            {
                sprite.texture.Apply();
            }
        }

        /// <summary>
        /// Stamps one project tile into _ByteBuffer169x169 at board cell (xCoordinate,
        /// yCoordinate). With a background, blank pixels are skipped so the background already in
        /// the buffer shows through. Without one, the whole tile is copied, which gives the same
        /// result because SetBufferDataForLevel has already filled the buffer with blank.
        /// </summary>
        private static void SetProjectInLevel(int xCoordinate, int yCoordinate, Project p, bool hasBackground)
        {
            byte[] bytes = null;
            switch (p.type)
            {
                case ProjectType.Board:
                    bytes = ((Board)p).colors;
                    break;
                case ProjectType.Animation:
                    {
                        var anim = p as Animation;
                        if (anim.boards.Count > 0)
                        {
                            bytes = anim.boards[0].colors;
                        }
                        else
                        {
                            // An animation with no boards draws as a board of zero bytes. This avoids
                            // indexing boards[0] on an empty list.
                            bytes = new byte[Consts.PIXELS_PER_BOARD];
                        }
                    }
                    break;
                case ProjectType.Enemy:
                    bytes = ((Enemy)p).GetDeco();
                    break;
            }

            xCoordinate *= Consts.PIXELS_WIDE_PER_BOARD;
            yCoordinate *= Consts.PIXELS_WIDE_PER_BOARD;

            if (hasBackground)
            {
                int bRow = 0;
                for (int row = yCoordinate; row < yCoordinate + Consts.PIXELS_WIDE_PER_BOARD; row++)
                {
                    for (int col = xCoordinate; col < xCoordinate + Consts.PIXELS_WIDE_PER_BOARD; col++)
                    {
                        // The tile index bRow runs from 0 to PIXELS_PER_BOARD - 1 in step with the
                        // level position, so tile rows and columns line up with the level's rows
                        // and columns.
                        var b = bytes[bRow];
                        if (b != (byte)BlockColor.Blank)
                        {
                            _ByteBuffer169x169[row * Consts.PIXELS_WIDE_PER_LEVEL + col] = bytes[bRow];
                        }
                        bRow++;
                    }
                }
            }
            else
            {
                int bRow = 0;
                for (int row = yCoordinate; row < yCoordinate + Consts.PIXELS_WIDE_PER_BOARD; row++)
                {
                    for (int col = xCoordinate; col < xCoordinate + Consts.PIXELS_WIDE_PER_BOARD; col++)
                    {
                        _ByteBuffer169x169[row * Consts.PIXELS_WIDE_PER_LEVEL + col] = bytes[bRow];
                        bRow++;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds _ByteBuffer169x169 for a level: a copy of the background or all blank, then
        /// each project cell stamped on top. It must run before any read of that buffer, because
        /// the buffer keeps whichever level was composed last.
        /// </summary>
        private static void SetBufferDataForLevel(Level level)
        {
            var hasBackground = level.levelBackground != null;
            if (hasBackground)
            {
                level.levelBackground.colors.CopyTo(_ByteBuffer169x169, 0);
            }
            else
            {
                SetPixelBufferToBlank(_ByteBuffer169x169);
            }

            // The wireframe holds one byte per cell of the 13 by 13 grid, read row-major, so cell
            // (r, c) is entry r × 13 + c; for example, r = 2, c = 3 reads entry 29.
            int wireframeIndex = 0;
            for (int r = 0; r < 13; r++)
            {
                for (int c = 0; c < 13; c++, wireframeIndex++)
                {
                    BlockColor b = (BlockColor)level.wireframe[wireframeIndex];
                    // Blank and Purple cells draw no project, leaving the background or blank
                    // there.
                    if (b == BlockColor.Blank || b == BlockColor.Purple)
                    {
                        continue;
                    }

                    GridLocation loc = new GridLocation(c, r);
                    Project p = level.GetProjectAtLocation(loc);
                    if (p != null)
                    {
                        SetProjectInLevel(c, r, p, hasBackground);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the smallest rectangle containing every pixel with nonzero alpha in a row-major
        /// color array of texWidth by texHeight. For opaque pixels only at (c 3, r 2) and (c 7, r
        /// 5), the result is xMin 3, yMin 2, width 5, height 4. With the palette lookup, a pixel
        /// counts as empty exactly when its index is 0.
        /// </summary>
        private static void GetBounds(Color32[] colors, int texWidth, int texHeight, out int xMin, out int yMin, out int width, out int height)
        {
            int xMax = 0;
            int yMax = 0;
            xMin = texWidth;
            yMin = texHeight;

            int i = 0;
            for (int r = 0; r < texHeight; r++)
            {
                for (int c = 0; c < texWidth; c++, i++)
                {
                    Color32 col = colors[i];
                    if (col.a == 0)
                    {
                        continue;
                    }
                    if (c <= xMin)
                    {
                        xMin = c;
                    }
                    if (c > xMax)
                    {
                        xMax = c;
                    }
                    if (r <= yMin)
                    {
                        yMin = r;
                    }
                    if (r > yMax)
                    {
                        yMax = r;
                    }
                }
            }

            // If no pixel has nonzero alpha, xMax stays below xMin, which selects the fallback
            // covering the texture from its origin.
            if (xMax < xMin || yMax < yMin)
            {
                xMin = yMin = 0;
                xMax = texWidth;
                yMax = texHeight;
            }

            width = xMax - xMin + 1;
            height = yMax - yMin + 1;
        }
    }
}
