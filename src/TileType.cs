/// <summary>
/// Byte-backed tile kinds: gameplay tiles run 0 to 24, ending at Empty, and material colours follow
/// from 25 to 43. Inserting a member shifts every value after it.
/// </summary>
public enum TileType : byte {
	Hazard,
	Destructible,
	Explosive,
	AirJetUp, 	//Moves character x 1 tile
	/// <summary>
	/// The four AirJet members run Up, Left, Down, Right, with values 3 to 6.
	/// </summary>
	AirJetLeft,
	AirJetDown,
	AirJetRight,
	KeyedDoor,
	Coin,
	Terrain,
	Water,
	Ice,
	Quicksand,
	Sludge,
	EnemyT1,
	EnemyT2,
	EnemyT3,
	PowerupHealth,
	PowerupKey,
	PowerupDetonator,
	PowerupInvincibility,
	PlayerStart,
	Story,
	PlayerEnd,
	Empty,
	// The pixel colours of SaveGame's world picture (GameplayController.ColorMappings).
	BrickMedium, BrickLight, StoneMedium, StoneLight, StoneDark, StoneLight2, DirtMedium, Gold, Grass,
	VolcanicRockMedium, VolcanicRockLight, VolcanicRockDark, CopperMedium, CopperLight, CopperDark, CopperDarkest,
	MetalMedium, MetalDark, MetalLight
}
