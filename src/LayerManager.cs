/// <summary>
/// The game's physics layers (user layers from 8) and the masks made of them.
/// </summary>
public static class LayerManager
{
    public const string GroundLayerName = "Ground";
    public const string DestructibleLayerName = "Destructible";
    public const string HazardLayerName = "Hazard";
    public const string LiquidLayerName = "Liquid";
    public const string EnemyLayerName = "Enemy";

    public const int Player = 8;
    public const int Ground = 9;
    public const int Destructible = 10;
    public const int Hazard = 11;
    public const int Liquid = 12;
    public const int Enemy = 13;
    public const int AirJet = 14;
    public const int ColliderGenTrigger = 15;

    public const int InanimateSolidTileMask = 1 << Ground | 1 << Destructible;
    /// <summary>
    /// What stops a bolt: the solid tiles and the enemies.
    /// </summary>
    public const int SolidTileMask = InanimateSolidTileMask | 1 << Enemy;
    public const int PlayerBoltDamageMask = 1 << Destructible | 1 << Enemy;
    public const int DetonatorDamageMask = 1 << Destructible | 1 << Enemy;
}
