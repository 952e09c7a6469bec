/*
 * Enemy kinds with explicit numbers: None is -1, most run upward from 1000000, and Sandtrooper is
 * set apart.
 */
namespace GarvaRio {
	public enum EnemyOption {
		None = -1,
		WompRat = 1000000,
		Gamorrean,
		Jawa,
		TuskenRaiderMelee,
		TuskenRaiderRanged,
		Sandtrooper = 320,
		/// <summary>
		/// This value must be set explicitly, because after Sandtrooper = 320 the next value would
		/// otherwise be 321.
		/// </summary>
		ViperProbe = 1000005,
		Wampa,
		Tauntaun,
		HothRebeltrooper,
		Snowtrooper,
		Biketrooper,
		Ewok,
		EwokBow,
		EwokGlider,
		Scouttrooper,
		DeathstarTrooper,
		DeathstarRebelTrooper,
		AstromechDroid,
		MouseDroid,
		TrainingDroid,
		Stormtrooper,
		XWingPilot,
		ATSTDriver,
		EmperorGuard,
		EndorRebel
	}
}
