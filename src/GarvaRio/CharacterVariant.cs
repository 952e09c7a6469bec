/*
 * Byte-backed character variants: fifteen members, numbered 0 to 14 in order.
 */
namespace GarvaRio {
	public enum CharacterVariant : byte {
		TatooineLuke,
		PilotLuke,
		JediLuke,
		BoushhLeia,
		BunsLeia,
		HothLeia,
		EndorLeia,
		VestHan,
		HothHan,
		StormtrooperHan,
		Chewie,
		Vader,
		Boba,
		Greedo,
		Emperor
	}
}
