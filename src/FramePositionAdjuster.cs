/*
 * Once on Awake, sets local z to 10.25 times the object's own z scale.
 */
using UnityEngine;

public class FramePositionAdjuster : MonoBehaviour {
	private const float _DefaultOffsetZ = 10.25f;
	
	void Awake () {
		Vector3 scale = transform.localScale;
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, pos.y, _DefaultOffsetZ*scale.z);
	}
}
