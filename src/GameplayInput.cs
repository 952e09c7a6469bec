/*
 * Collects each frame's player input into read-only flags that other code reads through the static
 * Instance. The input comes from the on-screen controls and, when one is recognised, a gamepad.
 * Update first checks for a gamepad change, then updates the gamepad object, then polls, so the
 * flags reflect the same frame's state. Touch values are copied and gamepad values are OR-ed on
 * top, so either source can trigger an action.
 */
using UnityEngine;

public class GameplayInput : MonoBehaviour {

	public static GameplayInput Instance;

	// Virtual control buttons
    [SerializeField]
    DirectionalInputController _movementInputController;
	[SerializeField]
	TouchButtonInputController _attackInputController;
    [SerializeField]
    TouchButtonInputController _jumpInputController;
    [SerializeField]
    TouchButtonInputController _talkInputController;

    public bool Left { get; private set; }
    public bool Right { get; private set; }
    public bool JumpPressedThisFrame { get; private set; }
    public bool JumpReleasedThisFrame { get; private set; }
    public bool JumpHeld { get; private set; }
    public bool AttackPressedThisFrame { get; private set; }
    public bool AttackReleasedThisFrame { get; private set; }
    public bool AttackDragReleasedThisFrame { get; private set; }
    public bool TalkPressedThisFrame { get; private set; }
    public bool TalkReleasedThisFrame { get; private set; }
    public bool CancelPressedThisFrame { get; private set; }

	// Joystick Controls;
	JoystickController _joyInputController;
	bool _joystickPresent;
	float _joyDetection;

	void Awake () {
		if (Instance != null && Instance != this) {
			Debug.LogWarning("Instance already exists. Destroying duplicate component.");
			Destroy(this);
		} else {
			Instance = this;
		}
	}

	void Update () {
		DetectJoystick();
		if (_joyInputController != null) {
			_joyInputController.Update();
		}
		PollForInput();
	}

    public void SetCamera (Camera camera) {
        _movementInputController.camera = camera;
    }

	void PollForInput () {
        // While the player is dead nothing is polled, so the flags keep the values from the last
        // live frame.
        if (GameplayController.Instance.player.isDead) {
            return;
        }

		Left = _movementInputController.left;
		Right = _movementInputController.right;
		JumpPressedThisFrame = _jumpInputController.buttonPressedThisFrame;
		JumpReleasedThisFrame = _jumpInputController.buttonReleasedThisFrame;
		JumpHeld = _jumpInputController.buttonHeld;
		AttackPressedThisFrame = _attackInputController.buttonPressedThisFrame;
		AttackReleasedThisFrame = _attackInputController.buttonReleasedThisFrame;
		AttackDragReleasedThisFrame = _attackInputController.buttonDragReleasedThisFrame;
        TalkPressedThisFrame = _talkInputController.buttonPressedThisFrame;
        TalkReleasedThisFrame = _talkInputController.buttonReleasedThisFrame;

		// A connected gamepad adds to the touch controls; its bomb button throws as a drag of the attack button does.
		if (_joyInputController != null) {
			Left |= _joyInputController.left;
			Right |= _joyInputController.right;
			JumpPressedThisFrame |= _joyInputController.jumpPressed;
			JumpReleasedThisFrame |= _joyInputController.jumpReleased;
			// Holding counts from the press frame, so JumpHeld is already true on the frame jump
			// is pressed.
			JumpHeld |= _joyInputController.jumpHeld || _joyInputController.jumpPressed;
			AttackPressedThisFrame |= _joyInputController.attackPressed;
			AttackReleasedThisFrame |= _joyInputController.attackReleased;
			AttackDragReleasedThisFrame |= _joyInputController.bombPressed;
			TalkPressedThisFrame |= _joyInputController.talkPressed;
			TalkReleasedThisFrame |= _joyInputController.talkReleased;
		}
		// Cancel comes only from the gamepad and is false whenever no gamepad is active.
		CancelPressedThisFrame = _joyInputController != null && _joyInputController.backPressed;
    }

	/// <summary>
	/// Acts only on a change. On connect, only the first reported name is matched against fixed
	/// names to pick a controller class, and on disconnect the controller is dropped. Input axes
	/// are reset on both changes.
	/// </summary>
	void DetectJoystick () {
		var joystickNames = Input.GetJoystickNames();
		var joystickConnected = joystickNames.Length > 0;
		if (joystickConnected && !_joystickPresent) {
			Input.ResetInputAxes();
			if (joystickNames[0] == "Microsoft Xbox One Wired Controller") {
				Debug.Log("Enabling Xbox One controller support");
				_joyInputController = new XboxOneInputController();
			} else if (joystickNames[0] == "Performance Designed Products Xbox 360 Wired Controller") {
				Debug.Log("Enabling Xbox 360 controller support");
				_joyInputController = new XboxOneInputController();
			} else if (joystickNames[0] == "Sony Computer Entertainment Wireless Controller") {
				Debug.Log("Enabling Sony Dual Shock 4 controller support");
				_joyInputController = new DualShock4InputController();
			} else if (joystickNames [0] == "Sony PLAYSTATION(R)3 Controller") {
				_joyInputController = new DualShock3InputController();
			} else {
				Debug.Log("Unknown joystick: " + joystickNames[0]);
				// An unrecognised name leaves the joystick marked absent, so the check and this
				// log repeat every frame while it stays connected.
				joystickConnected = false;
			}
		} else if (!joystickConnected && _joystickPresent) {
			Debug.Log("Disabling controller");
			Input.ResetInputAxes();
			_joyInputController = null;
		}
		_joystickPresent = joystickConnected;
	}

	/// <summary>
	/// Clears the touch-derived flags and the touch controllers' own state; the gamepad object is
	/// left as it is.
	/// </summary>
	public void Reset () {
		Left = false;
		Right = false;
		JumpPressedThisFrame = false;
		JumpReleasedThisFrame = false;
		JumpHeld = false;
		AttackPressedThisFrame = false;
		AttackReleasedThisFrame = false;
		AttackDragReleasedThisFrame = false;
        TalkPressedThisFrame = false;
        TalkReleasedThisFrame = false;
		
		_movementInputController.Reset();
		_attackInputController.Reset();
		_jumpInputController.Reset();
        _talkInputController.Reset();
	}
}
