/*
 * Slides a menu panel in and out along a direction and returns the animation tween to the caller.
 * Activate calls Move with a point 1000 units off to one side, attaches the shared popup
 * background and dismiss button unless the controller supplies its own, restores full scale and
 * plays the show animation. Deactivate animates the move away and then shrinks the panel to zero.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using GarvaRio;
using UnityEngine;

[RequireComponent(typeof(UIMovable))]
public class UIMenuPanel : MonoBehaviour {
	
	[HideInInspector]
	public RectTransform rect;
	[HideInInspector]
	public UIMovable uiMovable;
	public UIPopupMenu controller;

	protected virtual void Awake() {
		rect = transform as RectTransform;
		uiMovable = gameObject.GetComponent<UIMovable>();
	}

	public Tweener Activate(Direction directionToMove) {
		Vector2 moveAmount;
		// The direction is the travel direction. For Up, a panel at y 0 gets y -1000 here and y
		// 1000 in Deactivate, and Left and Right mirror this on x. Any other value gives
		// Vector2.zero.
		if (directionToMove == Direction.Up)
			moveAmount = new Vector2(rect.anchoredPosition.x,
				rect.anchoredPosition.y - 1000);
		else if (directionToMove == Direction.Down)
			moveAmount = new Vector2(rect.anchoredPosition.x,
				rect.anchoredPosition.y + 1000);
		else if (directionToMove == Direction.Left)
			moveAmount = new Vector2(rect.anchoredPosition.x + 1000,
				rect.anchoredPosition.y);
		else if (directionToMove == Direction.Right)
			moveAmount = new Vector2(rect.anchoredPosition.x - 1000,
				rect.anchoredPosition.y);
		else
			moveAmount = Vector2.zero;

		uiMovable.Move(moveAmount);

		// controller must be assigned; the shared background and dismiss button attach only when
		// it lacks its own.
		if (!controller.hasOwnBackground)
			PopupBackground.Instance.Attach(transform);

		if (!controller.hasOwnDismiss)
			DismissButton.Instance.Attach(transform);

		// A scale-to-zero still pending from a Deactivate is killed before the scale is set back.
		rect.DOKill();
		rect.localScale = Vector3.one;
		
		return uiMovable.Show_Animated();
	}

	public Tweener Deactivate(Direction directionToMove) {
		Vector2 moveAmount;
		if (directionToMove == Direction.Up)
			moveAmount = new Vector2(rect.anchoredPosition.x,
				rect.anchoredPosition.y + 1000);
		else if (directionToMove == Direction.Down)
			moveAmount = new Vector2(rect.anchoredPosition.x,
				rect.anchoredPosition.y - 1000);
		else if (directionToMove == Direction.Left)
			moveAmount = new Vector2(rect.anchoredPosition.x - 1000,
				rect.anchoredPosition.y);
		else if (directionToMove == Direction.Right)
			moveAmount = new Vector2(rect.anchoredPosition.x + 1000,
				rect.anchoredPosition.y);
		else
			moveAmount = Vector2.zero;

		// The scale-to-zero waits one move duration, so the panel shrinks only after sliding away.
		// Activate kills it if still pending and sets the scale back to one.
		return uiMovable.Move_Animated(moveAmount).OnStart(()=> rect.DOScale(0, 0).SetDelay(uiMovable.duration).Play());
	}
}
