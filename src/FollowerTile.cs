/*
 * Toggles a follow state on each press, adding the negative of followedRotation to the button's
 * local rotation when following starts and followedRotation when it stops, so two presses cancel
 * out.
 */
using UnityEngine;
using DG.Tweening;

public class FollowerTile : MonoBehaviour {
	public UIButton followButton;
	public bool isFollowing;
	[HideInInspector]
	public Vector3 followedRotation = new Vector3(0,0,45);

	void Start () {
		followButton.OnClick += HandleFollowButtonPressed;
	}

	void HandleFollowButtonPressed ()
	{
		if(isFollowing) {
			followButton.transform.DOLocalRotate(followedRotation, UIAnimationManager.speedMedium, RotateMode.LocalAxisAdd).Play();
			isFollowing = false;
		} else {
			followButton.transform.DOLocalRotate(-followedRotation, UIAnimationManager.speedMedium, RotateMode.LocalAxisAdd).Play();
			isFollowing = true;
		}
	}
}
