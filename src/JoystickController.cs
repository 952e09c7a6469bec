/*
 * Polls Unity's Input class for one gamepad and exposes the readings as per-frame properties.
 * Subclasses set the axis and button names in their constructors. This is not a component, so its
 * owner must call Update once per frame before reading the properties, which keep whatever the
 * last Update read. Each action has pressed, held and released flags, while back has only a
 * pressed flag.
 */
using UnityEngine;

public class JoystickController
{
  /// <summary>
  /// These names must match entries in Unity's Input Manager. Input throws when asked for a name
  /// that is not set up.
  /// </summary>
  protected string _haxisName;
	protected string _vaxisName;
  protected string _haxisButtonName;
  protected string _vaxisButtonName;
  protected string _jumpName;
  protected string _attackName;
  protected string _bombName;
  protected string _talkName;
  protected string _backName;

	public bool left { get; private set; }
	public bool right { get; private set; }
  
  public bool up { get; private set; }
  public bool down { get; private set; }
  public float haxis { get; private set; }
  public float vaxis { get; private set; }

  public bool talkPressed { get; private set; }
	public bool talkHeld { get; private set; }
	public bool talkReleased { get; private set; }

	public bool jumpPressed { get; private set; }
	public bool jumpHeld { get; private set; }
	public bool jumpReleased { get; private set; }

  public bool attackPressed { get; private set; }
	public bool attackHeld { get; private set; }
	public bool attackReleased { get; private set; }
	
	public bool bombPressed { get; private set; }
	public bool bombHeld { get; private set; }
	public bool bombReleased { get; private set; }
	
	
  public bool backPressed { get; private set; }

	public void Update()
	{
    haxis = Input.GetAxis(this._haxisName);
    vaxis = Input.GetAxis(this._vaxisName);

    float haxisButton = Input.GetAxis(this._haxisButtonName);
    float vaxisButton = Input.GetAxis(this._vaxisButtonName);

		// A direction is on when either the stick axis or the button axis points that way. Any
		// nonzero value counts, since no dead zone is applied here.
		left = haxis < 0f || haxisButton < 0f;
    right = haxis > 0f || haxisButton > 0f;
    up = vaxis > 0f || vaxisButton > 0f;
    down = vaxis < 0f || vaxisButton < 0f;

		jumpPressed = Input.GetButtonDown(this._jumpName);
		jumpReleased = Input.GetButtonUp(this._jumpName);
		// Held leaves out the press and release frames. A press on frame 1 gives pressed only,
		// later frames give held only, and the release frame gives released only.
		jumpHeld = Input.GetButton(this._jumpName) && !jumpPressed && !jumpReleased;

    attackPressed = Input.GetButtonDown(this._attackName);
		attackReleased = Input.GetButtonUp(this._attackName);
		attackHeld = Input.GetButton(this._attackName) && !attackPressed && !attackReleased;
		
		bombPressed = Input.GetButtonDown(this._bombName);
		bombReleased = Input.GetButtonUp(this._bombName);
		bombHeld = Input.GetButton(this._bombName) && !bombPressed && !bombReleased;
		
		talkPressed = Input.GetButtonDown(this._talkName);
		talkReleased = Input.GetButtonUp(this._talkName);
    talkHeld = Input.GetButton(this._talkName) && !talkPressed && !talkReleased;
		
		backPressed = Input.GetButtonDown(this._backName);
	}
}
