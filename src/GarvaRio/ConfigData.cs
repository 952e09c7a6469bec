/*
 * Base for a cell's behaviour settings, and maps a block colour, with or without settings, to the
 * tile type the game builds. Orange settings choose an action block and air jet direction, pink
 * ones choose a power-up, and anything else becomes a story tile. The three-argument overload
 * first checks that the settings fit the cell's colour.
 */
using System;

namespace GarvaRio
{
    /// <summary>
    /// Behaviour settings of one cell (orange action blocks, pink power-ups, white story blocks).
    /// </summary>
    [Serializable]
    public abstract class ConfigData
    {
        public GridLocation location;

        public ConfigData Clone()
        {
            // MemberwiseClone keeps the runtime subclass, so a cloned OrangeData is still an
            // OrangeData, with its block and jet copied.
            return (ConfigData)MemberwiseClone();
        }

        /// <summary>
        /// The tile a block colour makes when its cell has no config.
        /// </summary>
        public static TileType GetDefaultTileType(int color, Locale locale)
        {
            switch ((BlockColor)color)
            {
                case BlockColor.Red: return TileType.Hazard;
                case BlockColor.Orange: return TileType.Destructible;
                case BlockColor.Yellow: return TileType.Coin;
                case BlockColor.Green: return TileType.Terrain;
                // Blue depends on the locale: HothA makes ice, every other locale makes water.
                case BlockColor.Blue: return locale == Locale.HothA ? TileType.Ice : TileType.Water;
                case BlockColor.Purple: return TileType.EnemyT1;
                case BlockColor.Pink: return TileType.PowerupHealth;
                case BlockColor.White: return TileType.Story;
                // Any other value, such as Blank, gives Empty.
                default: return TileType.Empty;
            }
        }

        public static TileType GetTileTypeForConfigData(ConfigData config)
        {
            var orange = config as OrangeData;
            if (orange != null)
            {
                switch (orange.actionBlock)
                {
                    case ActionBlock.Explosive: return TileType.Explosive;
                    case ActionBlock.KeyedDoor: return TileType.KeyedDoor;
                    case ActionBlock.AirJet:
                        switch (orange.airJet.direction)
                        {
                            case Direction.Left: return TileType.AirJetLeft;
                            case Direction.Down: return TileType.AirJetDown;
                            case Direction.Right: return TileType.AirJetRight;
                            // Up, and any other direction including None, makes an upward jet.
                            default: return TileType.AirJetUp;
                        }
                    default: return TileType.Destructible;
                }
            }
            var pink = config as PinkData;
            if (pink != null)
            {
                switch (pink.powerUp)
                {
                    case PowerUp.Bombs: return TileType.PowerupDetonator;
                    case PowerUp.Key: return TileType.PowerupKey;
                    default: return TileType.PowerupHealth;
                }
            }
            // Config that is neither orange nor pink, such as WhiteData, gives a story tile; a
            // null config also ends here.
            return TileType.Story;
        }

        /// <summary>
        /// A config left on a cell of another colour is ignored and the colour's default is used.
        /// </summary>
        public static TileType GetTileTypeForConfigData(ConfigData config, BlockColor color, Locale locale)
        {
            // For example, PinkData on an Orange cell fails the check and gives Destructible; any
            // config on a colour other than these three gives that colour's default.
            bool matches = color == BlockColor.Orange ? config is OrangeData
                : color == BlockColor.Pink ? config is PinkData
                : color == BlockColor.White && config is WhiteData;
            return matches ? GetTileTypeForConfigData(config) : GetDefaultTileType((int)color, locale);
        }
    }
}
