/*
 * Unlock progress contract: it checks and unlocks locales and characters, completes missions, and
 * saves or loads state as strings. Each change takes a fromUnlockAll flag and returns a bool.
 */
using UnityEngine;

public interface IUnlocks {
	UnlocksModel Default {get;}
	bool IsUnlocked(GarvaRio.Locale locale);
	bool IsUnlocked(GarvaRio.CharacterOption character);
	bool AreMissionsUnlocked(GarvaRio.Locale mission);
	bool IsComplete(GarvaRio.Mission mission);
	bool AreAllMissionsComplete();
	bool IsAllUnlocked();

	bool Unlock(GarvaRio.Locale locale, bool fromUnlockAll);
	bool Unlock(GarvaRio.CharacterOption character, bool fromUnlockAll);
	bool CompleteMission(GarvaRio.Mission mission, bool fromUnlockAll);

	string Save();
	bool Load(string json);
}
