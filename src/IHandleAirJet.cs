using UnityEngine;

/// <summary>
/// Callback contract that receives the Transform of the air jet tile.
/// </summary>
public interface IHandleAirJet {
	void HandleAirJet(Transform airJetTileTransform);
}
