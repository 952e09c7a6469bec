namespace GarvaRio {
	public enum AnimationOption : byte {
		/// <summary>
		/// Byte-backed with None at 0; appending keeps stored values, inserting shifts everything
		/// after it.
		/// </summary>
		None,
		Idle,
		Idle2,
		Idle3,
		IdleShot,
		Walk,
		Walk2,
		WalkShot,
		Skid,
		BlasterOut,
		BlasterAway,
		HideOut,		// animation to move out of cover
		HideIn,			// animation to move into cover
		Attack,
		Hiding,			// an AnimationBase where the enemy is in cover (so, don't run their AI)
		IdleShot2,
		Roar,
		Spin,
		Patrol,			// animation for droids to move forward
		Turn,
		SelfDestruct
	}
}
