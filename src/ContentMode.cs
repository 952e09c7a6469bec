public enum ContentMode {
	/// <summary>
	/// Stretch is 0, the value an unset ContentMode field takes.
	/// </summary>
	Stretch,
	Fit, 		// Fit within container
	Fill, 		// Fill container (may render outside of bounds)
	OneToOne 	// 1 source width/height == 1 dest width/height
}
