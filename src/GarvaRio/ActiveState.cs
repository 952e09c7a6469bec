namespace GarvaRio {
	// On/Off for persistent tiles like rotating doors, AirJets, and Powerups
	public enum ActiveState {
		/// <summary>
		/// OFF is 0, so an unset ActiveState field reads as off.
		/// </summary>
		OFF,
		ON
	}
}
