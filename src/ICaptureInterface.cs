/*
 * Contract for a board-capture source. Callers start and stop it, set the render layers, poll
 * readiness and pull colour data into a buffer they own. Parameterless events report changes in
 * board and logo tracking.
 */
using UnityEngine;

public delegate void HandleBoardFound();
public delegate void HandleBoardTracked();
public delegate void HandleBoardLost();
public delegate void HandleClassificationComplete();
public delegate void HandleFirstLogoVerification();
public delegate void HandleLogoVerified();
public delegate void HandleLogoTimeout();
public delegate void HandleFullBoardNotVisible();

public interface ICaptureInterface {

	void StartCapture();
	void StopCapture();
	void DisableTracking();
	void SetLayers(int augmentedLayer, int videoLayer);
	/// <summary>
	/// Fills the array the caller passes in; the interface sets no required length for it.
	/// </summary>
	void CopyLatestColors(byte[] colorBuffer);
	bool IsCaptureReady();
	void TryFlipCamera();
	event HandleBoardFound OnBoardFound;
	event HandleBoardTracked OnBoardTracked;
	event HandleBoardLost OnBoardLost;
	event HandleClassificationComplete OnClassificationComplete;
	event HandleFirstLogoVerification OnFirstLogoVerification;
	event HandleLogoVerified OnLogoVerified;
	event HandleLogoTimeout OnLogoTakingTooLong;
	event HandleFullBoardNotVisible OnFullBoardNotVisible;
}
