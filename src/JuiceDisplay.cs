/*
 * Drives a 13 by 13 grid of child Block components and a pop-in scale animation for their
 * container. Show grows the container from zero to full size over half a second and darkens
 * ambient light; the component is enabled only during that animation. Hide snaps the container
 * back to zero, blanks the blocks and restores white light, as OnDestroy also does.
 */
using UnityEngine;
using DG.Tweening;

public class JuiceDisplay : MonoBehaviour {
	[HideInInspector]
	public Transform transform;
	[SerializeField]
	private Transform _container;
	private bool _isShowing;
	[SerializeField]
	private Material[] _materialLookup;
	private Block[] _displayBlocks;

	//ANIMATION
	private float _animationEndTime;
	private float _animationStartTime;
	
	private const float _AnimationDuration = 0.5f;

	private Vector3 _containerHiddenScale = Vector3.zero;
	private Vector3 _containerShowingScale = Vector3.one;

	void Awake() {
		transform = gameObject.transform;

		_displayBlocks = GetComponentsInChildren<Block>(true);
		InitializeAllBlocks();

		_isShowing = false;
		_container.localScale = _containerHiddenScale;
		enabled = false;
	}

	void OnDestroy() {
		RenderSettings.ambientLight = Color.white;
	}

	void Update() {
		float time = Time.time;
		if(time >= _animationEndTime) {
			_container.localScale = _containerShowingScale;
			enabled = false;
		} else {
			// While time is before the end, pct stays within 0 to 1, so the unclamped lerp cannot
			// overshoot; the branch above snaps to full scale and stops updates.
			float pct = (time - _animationStartTime) / _AnimationDuration;
			_container.localScale = Vector3.LerpUnclamped(_containerHiddenScale, _containerShowingScale, pct);
		}
	}

	private void InitializeAllBlocks() {
		byte initialColor = (byte)GarvaRio.BlockColor.Blank;
		Material mat = _materialLookup[initialColor];
		foreach(Block block in _displayBlocks) {
			block.Initialize(initialColor, mat);
		}
	}

	public void SetAllBlocksToBlank() {
		foreach(Block block in _displayBlocks) {
			block.SetBlankImmediate();
		}
	}

	public void Show() {
		if(_isShowing) {
			return;
		}
		_isShowing = true;

		_container.localScale = _containerHiddenScale;
		_animationStartTime = Time.time;
		_animationEndTime = _animationStartTime + _AnimationDuration;
		enabled = true;

		RenderSettings.ambientLight = Color.black;
	}

	public void Hide() {
		if(!_isShowing) {
			return;
		}
		_isShowing = false;

		_container.localScale = _containerHiddenScale;
		enabled = false;

		SetAllBlocksToBlank();
		
		RenderSettings.ambientLight = Color.white;
	}

	/// <summary>
	/// Block y*13+x takes latestColors[12-x, y], mirroring the first index: in row y 0 the first
	/// block reads [12,0] and the thirteenth reads [0,0]. Needs 169 blocks and colour bytes that
	/// index _materialLookup.
	/// </summary>
	public void UpdateColors(byte[,] latestColors) {
		int index = 0;
		for(int y = 0; y < 13; y++) {
			for(int x = 0; x < 13; x++) {
				byte color = latestColors[12 - x, y];
				_displayBlocks[index].ChangeColor(color, _materialLookup[color]);
				index++;
			}
		}
	}

	public void CopyDisplayColors(byte[,] colorBuffer) {
		int index = 0;
		for(int y = 0; y < 13; y++) {
			for(int x = 0; x < 13; x++) {
				colorBuffer[12 - x, y] = _displayBlocks[index].currentColor;
				index++;
			}
		}
	}
}
