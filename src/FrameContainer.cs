/*
 * Shows arrows for corners that a CornerLocator reports as not visible. While enabled, it copies
 * the locator's per-corner visibility events into _cornerVisibileStates. Each corner's arrow
 * changes only when TryEnableCornerArrows is called, and every LateUpdate turns all arrow
 * containers toward the locator's screen-centre point. Disabling marks every corner visible again
 * and hides the arrows.
 */
using UnityEngine;

[RequireComponent(typeof(CornerLocator))]
[RequireComponent(typeof(Animator))]
public class FrameContainer : MonoBehaviour {
	[HideInInspector]
	public Transform transform;

	private CornerLocator _cornerLocator;
	private Animator _animator;
	[SerializeField]
	private Transform[] _arrowContainers;
	/// <summary>
	/// Indexed by (byte)CornerID, so _arrowContainers needs at least four entries in the same
	/// corner order.
	/// </summary>
	private bool[] _cornerVisibileStates = new bool[4];

	void Awake() {
		transform = gameObject.transform;

		_cornerLocator = GetComponent<CornerLocator>();
		_animator = GetComponent<Animator>();
		ResetVisibility();
	}
	
	void OnEnable() {
		_cornerLocator.OnCornerVisibilityChanged += HandleVisibilityChanged;
	}
	
	/// <summary>
	/// Resetting before unsubscribing leaves every corner visible and every arrow hidden, so a
	/// later enable starts fresh.
	/// </summary>
	void OnDisable() {
		ResetVisibility();
		for(int i = 0; i < _arrowContainers.Length; i++) {
			_arrowContainers[i].gameObject.SetActive(false);
			_cornerVisibileStates[i] = true;
		}
		_cornerLocator.OnCornerVisibilityChanged -= HandleVisibilityChanged;
	}

	void LateUpdate() {
		Vector3 lookPoint = _cornerLocator.GetWorldScreenCenterInCornersPlane();

		foreach(Transform container in _arrowContainers) {
			container.LookAt(lookPoint, container.up);
		}
	}

	public void Init(MeshFilter videoMeshFilter, Camera feedCamera, Camera arCamera) {
		_cornerLocator.Init(videoMeshFilter, feedCamera, arCamera, false);
	}

	public void Disable() {
		enabled = false;
		_cornerLocator.enabled = false;
	}

	public void TryEnableCornerArrows() {
		for(int i = 0; i < _cornerVisibileStates.Length; i++) {
			bool isVisible = !_cornerVisibileStates[i];
			_arrowContainers[i].gameObject.SetActive(isVisible);
		}
	}

	private void HandleVisibilityChanged(CornerID cornerID, bool isVisible) {
		_cornerVisibileStates[(byte)cornerID] = isVisible;
	}

	private void ResetVisibility() {
		for(int i = 0; i < 4; i++) {
			_cornerVisibileStates[i] = true;
		}
		_cornerLocator.ResetVisibilityState();
	}

	public bool IsFullBoardVisible() {
		return _cornerVisibileStates[0] &&
				_cornerVisibileStates[1] &&
				_cornerVisibileStates[2] &&
				_cornerVisibileStates[3];
	}
}
