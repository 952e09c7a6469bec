/// <summary>
/// Scene identifiers, from Preload at 0 to CrashRecovery at 7.
/// </summary>
public enum SceneName {
	Preload,
	Init,
	Home,
	GameBuilder,
	StarCade,
	Gameplay,
	Story,
	CrashRecovery
}
