/*
 * Enumerates devices: None is 0, the Unknown entries are split by 4x3 and 16x9 aspect at 1 to 6,
 * and named models start at 7.
 */
using UnityEngine;

namespace DeviceUtilities
{
	public enum Device
	{
		None,
		Unknown4x3,
		Unknown16x9,
		UnknownApple4x3,
		UnknownAppleHigh4x3,
		UnknownApple16x9,
		UnknownAppleHigh16x9,
		iPad1,
		iPad2,
		iPad3,
		iPad4,
		iPadAir,
		iPadAir2,
		iPad6,
		iPadMini,
		iPadMini2,
		iPadMini3,
		iPadMini4,
		iPhone4,
		iPhone4s,
		iPhone5,
		iPhone5c,
		iPhone5s,
		iPhone6Plus,
		iPhone6,
		KindleFire5,
		KindleFireHD8,
		KindleFireHD89,
		ShieldTabletK1,
		GalaxyTabSMT350,
		GalaxyTabSMT580
	}
}
