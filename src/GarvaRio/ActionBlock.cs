/// <summary>
/// Which blocking relationship an action has, and to which
/// other actions it stops its output
/// </summary>
namespace GarvaRio {
	/// <summary>
	/// Same names as in TileType but numbered from 0: Destructible is 0 here, 1 there.
	/// </summary>
	public enum ActionBlock {
		Destructible,
		Explosive,
		AirJet,
		KeyedDoor
	}
}
