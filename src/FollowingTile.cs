/*
 * Removes the whole tile's game object when its unfollow button is pressed.
 */
using UnityEngine;

public class FollowingTile : MonoBehaviour {
	public UIButton unfollowButton;
	
	void Start () {
		unfollowButton.OnClick += HandleUnfollowButtonPressed;
	}

	void HandleUnfollowButtonPressed ()
	{
		Destroy(this.gameObject);
	}
}
