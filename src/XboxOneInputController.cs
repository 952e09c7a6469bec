/*
 * Gives the base joystick reader this pad's axis and button names to poll; bomb and back map to
 * one button.
 */
using UnityEngine;

public class XboxOneInputController : JoystickController
{
  public XboxOneInputController() {
    _haxisName = "Joy_X_Axis";
    _vaxisName = "Joy_Y_Axis";
    _haxisButtonName = "Joy_BtnAxis_7_8";
		_vaxisButtonName = "Joy_BtnAxis_6_5";
    _jumpName = "Joy_Btn_16";
		_attackName = "Joy_Btn_18";
		_bombName = "Joy_Btn_17";
		_talkName = "Joy_Btn_19";
    _backName = "Joy_Btn_17";
  }
}
