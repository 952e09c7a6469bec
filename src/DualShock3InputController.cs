/*
 * Sets the Input Manager axis and button names that the base joystick reader polls for this pad;
 * bomb and back read the same button.
 */
using UnityEngine;

public class DualShock3InputController : JoystickController
{
  public DualShock3InputController() {
    _haxisName = "Joy_X_Axis_Sens";
    _vaxisName = "Joy_Y_Axis_Sens";
    _haxisButtonName = "Joy_BtnAxis_7_5";
		_vaxisButtonName = "Joy_BtnAxis_6_4";
    _jumpName = "Joy_Btn_0_14";
		_attackName = "Joy_Btn_2_15";
		_bombName = "Joy_Btn_1_13";
		_talkName = "Joy_Btn_3_12";
    _backName = "Joy_Btn_1_13";
  }
}
