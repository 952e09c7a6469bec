/*
 * Gives the base joystick reader this pad's axis and button names to poll; bomb and back share one
 * button.
 */
using UnityEngine;

public class DualShock4InputController : JoystickController
{
  public DualShock4InputController() {
    _haxisName = "Joy_X_Axis";
    _vaxisName = "Joy_Y_Axis";
    _haxisButtonName = "Joy_7_Axis";
		_vaxisButtonName = "Joy_8_Axis";
    _jumpName = "Joy_Btn_1";
		_attackName = "Joy_Btn_0";
		_bombName = "Joy_Btn_2";
		_talkName = "Joy_Btn_3";
    _backName = "Joy_Btn_2";
  }
}
