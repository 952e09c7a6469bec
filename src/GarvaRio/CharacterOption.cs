/*
 * Byte-backed character choices: eight members, numbered 0 to 7 in order.
 */
namespace GarvaRio {
	public enum CharacterOption : byte {
		Luke,
		Leia,
		Han,
		Chewie,
		Vader,
		Boba,
		Greedo,
		Emperor
	}
}
