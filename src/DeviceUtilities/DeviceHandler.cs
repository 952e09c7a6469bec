/*
 * Picks calibration parameter names and a configuration preset for the running device, and keeps
 * one calibration file on disk. GetCurrentDevice matches SystemInfo.deviceModel against the model
 * tables. If nothing matches, it derives an Unknown* device from platform, screen aspect and
 * memory, and caches the result. The camera-parameter and configuration getters build on that
 * result and on the same tests. Saved calibration files carry the resolution in their name, so the
 * cached-file lookup returns a name that GetResolutionForParams can parse.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace DeviceUtilities
{
	public class DeviceHandler
	{
		/// <summary>
		/// Folder under Application.persistentDataPath shared by the save method and the
		/// cached-file lookup.
		/// </summary>
		private static string _CalibrationDirectoryRelativePath = "CameraCalibarationParameters";
		
		/// <summary>
		/// Fallback names for GetDefaultCameraParams and for the Unknown* entries of
		/// deviceCameraParams.
		/// </summary>
		private static string defaultCameraParam = "camera_para";
		private static string defaultCameraParamApple4x3 = "camera_para-iPad mini 3 rear 640x480 macro";
		private static string defaultCameraParamAppleHigh4x3 = "camera_para-MacBook_Pro-1280x720";
        private static string defaultCameraParamApple16x9 = "camera_para-Logitech_Quickcam_Vision_Pro_for_Mac-1600x1200";
        private static string defaultCameraParamAppleHigh16x9 = "camera_para-MacBook_Pro-1280x720";
		private static string defaultCameraParam16x10 = "camera_para";
		private static string defaultCameraParamAndroid4x3 = "camera_para-Logitech_Quickcam_Vision_Pro_for_Mac-1600x1200";
		private static string defaultCameraParamAndroid16x9 = "camera_para-MacBook_Pro-1280x720";
		private static string defaultCameraParamAndroid16x10 = "camera_para";

		/// <summary>
		/// Preset strings for GetDeviceConfiguration; on iOS the empty default is replaced in every
		/// case, so only other platforms end up with it.
		/// </summary>
		private static string defaultIOSConfiguration = String.Empty;
		private static string midIOSConfiguration = "-preset=medium";
		private static string highIOSConfiguration = "-preset=high";

		/// <summary>
		/// Detection cache: None means detection has not run yet; once GetCurrentDevice fills it,
		/// nothing here clears it.
		/// </summary>
		private static Device _currentDevice = Device.None;
		
		/// <summary>
		/// Megabyte thresholds against SystemInfo.systemMemorySize: below 768 counts for IsPoop,
		/// below 1000 is IsMid, and 1000 or more is IsHigh.
		/// </summary>
		private static int _poopMemorySize = 768;
		private static int _midMemorySize = 1000;
		
		/// <summary>
		/// Model strings that IsDevice compares exactly, case included, with
		/// SystemInfo.deviceModel.
		/// </summary>
		public static string[] iPad1Names = new string[] {"iPad1,1"};
		public static string[] iPad2Names = new string[] {"iPad2,1",
			"iPad2,2",
			"iPad2,3",
			"iPad2,4"};

		public static string[] iPad3Names = new string[] {"iPad3,1",
			"iPad3,2",
			"iPad3,3"};
		
		public static string[] iPad4Names = new string[] {"iPad3,4",
			"iPad3,5",
			"iPad3,6"};
		
		public static string[] iPadAirNames = new string[] {"iPad4,1",
			"iPad4,2",
			"iPad4,3"};
		
		public static string[] iPadAir2Names = new string[] {"iPad5,3",
			"iPad5,4"};
		
		public static string[] iPad6Names = new string[] {"iPad6,11",
			"iPad6,12"};

		
		public static string[] iPadMiniNames = new string[] {"iPad2,5",
			"iPad2,6",
			"iPad2,7"};
		
		public static string[] iPadMini2Names = new string[] {"iPad4,4",
			"iPad4,5",
			"iPad4,6"};
		
		public static string[] iPadMini3Names = new string[] {"iPad4,7",
			"iPad4,8",
			"iPad4,9"};
		
		public static string[] iPadMini4Names = new string[] {"iPad5,1",
			"iPad5,2"};
		
		
		public static string[] iPhone4Names = new string[] {
			"iPhone3,1",
			"iPhone3,2",
			"iPhone3,3"};
		
		public static string[] iPhone4sNames = new string[] {
			"iPhone4,1"};
		
		public static string[] iPhone5Names = new string[] {
			"iPhone5,1",
			"iPhone5,2"};

		public static string[] iPhone5cNames = new string[] {
			"iPhone5,3",
			"iPhone5,4"};
		
		public static string[] iPhone5sNames = new string[] {
			"iPhone6,1",
			"iPhone6,2"};
		
		public static string[] iPhone6PlusNames = new string[] {
			"iPhone7,1"};
		
		public static string[] iPhone6Names = new string[] {
			"iPhone7,2"};
		
		public static string[] KindleFire5Names = new string[] {"Amazon KFFOWI"};
		public static string[] KindleFireHD8Names = new string[] {"Amazon KFMEWI"};
		public static string[] KindleFireHD89Names = new string[] {"Amazon KFSAWI"};
		
		public static string[] NvidiaShieldK1Names = new string[] {"NVIDIA SHIELD Tablet K1"};
		
		public static string[] SamsungSMT350Names = new string[] {"samsung SM-T350"};
		public static string[] SamsungSMT580Names = new string[] {"samsung SM-T580"};
		
		
		
		/// <summary>
		/// Detection table for GetCurrentDevice; no Unknown* value appears here, so those values
		/// only come from GetDefaultDevice.
		/// </summary>
		public static Dictionary<Device, string[]> deviceNames = new Dictionary<Device, string[]>
		{
			{Device.iPad1, iPad1Names},
			{Device.iPad2, iPad2Names},
			{Device.iPad3, iPad3Names},
			{Device.iPad4, iPad4Names},

			{Device.iPadAir, iPadAirNames},
			{Device.iPadAir2, iPadAir2Names},
			{Device.iPad6, iPad6Names},

			{Device.iPadMini, iPadMiniNames},
			{Device.iPadMini2, iPadMini2Names},
			{Device.iPadMini3, iPadMini3Names},
			{Device.iPadMini4, iPadMini4Names},

			{Device.iPhone4, iPhone4Names},
			{Device.iPhone4s, iPhone4sNames},
			{Device.iPhone5, iPhone5Names},
			{Device.iPhone5c, iPhone5cNames},
			{Device.iPhone5s, iPhone5sNames},
			{Device.iPhone6Plus, iPhone6PlusNames},
			{Device.iPhone6, iPhone6Names},

			{Device.KindleFire5, KindleFire5Names},
			{Device.KindleFireHD8, KindleFireHD8Names},
			{Device.KindleFireHD89, KindleFireHD89Names},

			{Device.ShieldTabletK1, NvidiaShieldK1Names},

			{Device.GalaxyTabSMT350, SamsungSMT350Names},
			{Device.GalaxyTabSMT580, SamsungSMT580Names}
		};
		
		/// <summary>
		/// Only the keys are read, by IsPoop, so a listed device counts whatever its memory.
		/// </summary>
		public static Dictionary<Device, string[]> poopDeviceNames = new Dictionary<Device, string[]>
		{
			{Device.iPad1, iPad1Names},
			{Device.iPad2, iPad2Names},
			{Device.iPad3, iPad3Names},
			{Device.iPad4, iPad4Names},

			{Device.iPadMini, iPadMiniNames},
		};

		/// <summary>
		/// Each device GetCurrentDevice can return has an entry here, the six Unknown* fallbacks
		/// included, so GetDeviceCameraParams always finds its key.
		/// </summary>
		public static Dictionary<Device, string> deviceCameraParams = new Dictionary<Device, string>
		{
			{Device.iPad1, "camera_para-iPad 2 rear 640x480"},
			{Device.iPad2, "camera_para-iPad 2 rear 640x480"},
			{Device.iPad3, "camera_para-iPad 2 rear 640x480"},
			{Device.iPad4, "camera_para-iPad 2 rear 640x480"},
			{Device.iPad6, "camera_para-iPad 2 rear 640x480"},

			{Device.iPadAir, "camera_para-iPad Air 2 rear 640x480 inf"},
			{Device.iPadAir2, defaultCameraParamAppleHigh4x3},
			{Device.iPadMini, "camera_para-iPad mini 3 rear 640x480 inf"},
			{Device.iPadMini2, "camera_para-iPad mini 3 rear 640x480 inf"},
			{Device.iPadMini3, "camera_para-iPad mini 3 rear 640x480 inf"},
			{Device.iPadMini4, defaultCameraParamAppleHigh4x3},

			{Device.UnknownApple4x3, defaultCameraParamApple4x3},
			{Device.UnknownAppleHigh4x3, defaultCameraParamAppleHigh4x3},
			{Device.Unknown4x3, defaultCameraParamAndroid4x3},

			{Device.iPhone4, "camera_para-iPhone 4 rear 640x480 macro"},
			{Device.iPhone4s, "camera_para-iPhone 4S rear 640x480 macro"},
			{Device.iPhone5, "camera_para-iPhone 5 rear 640x480 macrof"},
			{Device.iPhone5c, "camera_para-iPhone 5 rear 640x480 macrof"},
			{Device.iPhone5s, "camera_para-iPhone 5S rear 640x480 macro"},
			{Device.iPhone6Plus, "camera_para-iPhone 6 Plus rear 640x480 macro"},
			{Device.iPhone6, defaultCameraParamApple16x9},

			{Device.UnknownApple16x9, defaultCameraParamApple16x9},
			{Device.UnknownAppleHigh16x9, defaultCameraParamAppleHigh16x9},
			{Device.Unknown16x9, defaultCameraParamAndroid16x9},

			{Device.KindleFire5, "camera_para-Amazon_KFFOWI_ford-0-640x480"},
			{Device.KindleFireHD8, "camera_para-Amazon_KFMEWI_thebes-0-864x480"},
			{Device.KindleFireHD89, defaultCameraParamAndroid4x3},

			{Device.ShieldTabletK1, "camera_para-NVIDIA_SHIELD Tablet K1_-0-manual-640x480"},

			{Device.GalaxyTabSMT350, "camera_para-samsung_SM-T580_universal7870-0-640x480"},
			{Device.GalaxyTabSMT580, "camera_para-samsung_SM-T580_universal7870-0-640x480"}
		};

		public DeviceHandler ()
		{
		}

		/// <summary>
		/// Splits on paramStringSeparator, takes the last piece that contains resolutionSeparator
		/// and parses its two halves: ("cam_a_640x480", '_', 'x') gives 640 by 480. Equal
		/// separators are rejected because no piece could then contain the resolution separator. A
		/// piece with three parts, such as "640x480x2", throws, and so do non-numeric halves.
		/// </summary>
		public static Resolution GetResolutionForParams(string cameraParams, char paramStringSeparator, char resolutionSeparator) {
			if(paramStringSeparator == resolutionSeparator) {
				throw new Exception("Hey, camera param string separator character can't be the same as the resolution character separator.");
			}
			string[] cameraParamSplit = cameraParams.Split(paramStringSeparator);
			if(cameraParamSplit == null || cameraParamSplit.Length == 0) {
				throw new Exception("Resolution split string null or empty when separated by character: '"+paramStringSeparator+"'");
			}
			string resolutionSubstring = null;
			int i;
			// Scanning backwards lets a later piece win; reaching index 0 with no match throws
			// rather than using an unrelated piece.
			for(i = cameraParamSplit.Length - 1; i >= 0; i--) {
				resolutionSubstring = cameraParamSplit[i];
				if(resolutionSubstring.Contains(new string(resolutionSeparator,1))) {
					break;
				} else if(i == 0) {
					throw new Exception(string.Format("No string in camera params \"{0}\" contains the resolution separator character '{1}'.", cameraParams, resolutionSeparator));
				}
			}
			string[] resSplit = resolutionSubstring.Split(resolutionSeparator);
			if(resSplit == null || resSplit.Length != 2) {
				throw new Exception("Resolution parameter substring has more than two numbers separated by 'x': "+resolutionSubstring);
			}
			int w = int.Parse(resSplit[0]);
			int h = int.Parse(resSplit[1]);
			return new Resolution(w, h);
		}

		/// <summary>
		/// Takes the last lowercase 'x' anywhere in the string, even inside a word, and widens
		/// outward over digits on both sides. For "params-640x480 macro" the backward scan stops at
		/// '-', giving "640", and the forward scan stops at the space, giving "480". With no digit
		/// beside that 'x', one side is empty and int.Parse throws.
		/// </summary>
		public static Resolution GetResolutionForParams(string cameraParams) {
			int lastResSepIdx = cameraParams.LastIndexOf('x');
			if(lastResSepIdx < 0) {
				throw new Exception("No resolution specified by camera parameters: " + cameraParams);
			}
			int dummy = 0;
			int numBeginIdx = lastResSepIdx;
			bool isNumeric = true;
			while(isNumeric) {
				if(numBeginIdx - 1 <= 0) {
					break;
				} else {
					// Each neighbour is tried alone with int.TryParse, so only a single digit 0 to
					// 9 extends the run, and the assignment in the condition ends the loop at the
					// first non-digit.
					if(isNumeric = int.TryParse(new string(cameraParams[numBeginIdx-1], 1), out dummy)) {
						numBeginIdx--;
					}
				}
			}
			int numEndIdx = lastResSepIdx;
			isNumeric = true;
			while(isNumeric) {
				if(numEndIdx + 1 >= cameraParams.Length) {
					break;
				} else {
					if(isNumeric = int.TryParse(new string(cameraParams[numEndIdx+1], 1), out dummy)) {
						numEndIdx++;
					}
				}
			}

			string xString = cameraParams.Substring(numBeginIdx, lastResSepIdx - numBeginIdx);
			string yString = cameraParams.Substring(lastResSepIdx + 1, numEndIdx - lastResSepIdx);
			Resolution s = new Resolution(int.Parse(xString), int.Parse(yString));
			Debug.Log(string.Format("Resolution found for params \"{0}\": {1}", cameraParams, s));
			return s;
		}

		/// <summary>
		/// Runs and caches detection on first use, then reads deviceCameraParams.
		/// </summary>
		public static string GetDeviceCameraParams() {
			return deviceCameraParams[GetCurrentDevice()];
		}
		/// <summary>
		/// Android always gets the Android 4x3 name. On iOS, exact 16:9 uses the 16x9 name, or the
		/// high variant at 1000 MB or more. Exact 16:10 uses the generic name, and any other aspect
		/// keeps the iOS 4x3 name. Other platforms get the generic name.
		/// </summary>
		public static string GetDefaultCameraParams() {
			//获取默认的相机参数
			string result = defaultCameraParam;
			if(IsIOS()) {
				result = defaultCameraParamApple4x3;
				if(Is16x9()) {
					result = defaultCameraParamApple16x9;
					if(IsHigh()) {
						result = defaultCameraParamAppleHigh16x9;
					}
				} else if(Is16x10()) {
					result = defaultCameraParam16x10;
				}
			} else if(IsAndroidOrKindle()) {
				result = defaultCameraParamAndroid4x3;
			}

			return result;
		}

		/// <summary>
		/// On iOS the two memory tests are complementary, so a preset is always chosen. Below 1000
		/// MB that preset is medium; at 1000 MB or more it is high unless the screen is exactly
		/// 4:3. Other platforms get the empty default.
		/// </summary>
		public static string GetDeviceConfiguration() {
			//获取配置信息
			string result = GetDefaultConfiguration();
			if(IsIOS()) {
				 if(IsMid()) {
					result = midIOSConfiguration;
				}
				if(IsHigh()) {
					if(DeviceHandler.Is4x3()) {
						result = midIOSConfiguration;
					} else {
						result = highIOSConfiguration;
					}
				}
			}

			return result;
		}

		public static string GetDefaultConfiguration() {
			if(IsIOS()) {
				return defaultIOSConfiguration;
			}
			return string.Empty;
		}

		/// <summary>
		/// Also runs and caches device detection on its first call.
		/// </summary>
		public static bool IsPoop() {
			if(SystemInfo.systemMemorySize < _poopMemorySize) {
				return true;
			}

			if(DeviceHandler.poopDeviceNames.ContainsKey(GetCurrentDevice())) {
				return true;
			}

			return false;
		}

		public static bool IsMid() {
			if(SystemInfo.systemMemorySize < _midMemorySize) {
				return true;
			}
			
			return false;
		}
		
		public static bool IsHigh() {
			if(SystemInfo.systemMemorySize >= _midMemorySize) {
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Enum values missing from deviceNames, such as the Unknown* ones, return false.
		/// </summary>
		public static bool IsDevice(Device deviceName) {
			if (DeviceHandler.deviceNames.ContainsKey(deviceName)) {
				return Array.IndexOf(DeviceHandler.deviceNames[deviceName], SystemInfo.deviceModel) > -1;
			}
			return false;
		}
		
		/// <summary>
		/// Takes the first matching deviceNames entry in enumeration order, else GetDefaultDevice.
		/// Neither path yields None, so the aspect and memory seen on the first call fix the device
		/// for the rest of the run.
		/// </summary>
		public static Device GetCurrentDevice() {
			if(_currentDevice == Device.None) {
				Device result = Device.None;
				
				foreach(var entry in DeviceHandler.deviceNames) {
					if(IsDevice(entry.Key)) {
						result = entry.Key;
						break;
					}
				}

				if(result == Device.None) {
					result = GetDefaultDevice();
				}
				
				_currentDevice = result;
			}

			return _currentDevice;
		}

		/// <summary>
		/// These ratio tests use exact float equality: 1024 by 768 equals 4/3, while a near ratio
		/// such as 1366 by 768 is not 16:9.
		/// </summary>
		public static bool Is4x3() {
			return (float) Screen.width / (float) Screen.height == 4.0f / 3.0f;
		}
		public static bool Is16x9() {
			return (float) Screen.width / (float) Screen.height == 16.0f / 9.0f;
		}
		public static bool Is16x10() {
			return (float) Screen.width / (float) Screen.height == 16.0f / 10.0f;
		}

		public static bool IsIOS() {
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public static bool IsAndroidOrKindle() {
			return Application.platform == RuntimePlatform.Android;
		}
		public static bool IsKindleFireHDX() {
			if(!IsAndroidOrKindle()) {
				return false;
			}
			List<string> kindleFireHdxModels = new List<string>() {
				"Amazon KFSAWI", 	//Fire 1st gen 7"
				"Amazon KFSAWA"		//Fire 2nd gen 7"
			};
			return kindleFireHdxModels.Contains(SystemInfo.deviceModel);
		}
		/// <summary>
		/// Substring match, unlike the exact matches used elsewhere, and not limited to one
		/// platform.
		/// </summary>
		public static bool IsNexus5X() {
			return SystemInfo.deviceModel.Contains("Nexus 5X");
		}
		public static bool HasInvertedVideoFeed() {
			return IsNexus5X() || IsKindleFireHDX();
		}

		/// <summary>
		/// Returns false only when the Resources asset ardata/fileName is missing. Otherwise the
		/// resolution is parsed from fileName, which throws if it holds no digits around an 'x',
		/// and the bytes replace the cached file.
		/// </summary>
		public static bool SaveFileFromResourcesToPersistentData(string fileName) {
			string resourcePath = "ardata/"+fileName;
			TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);
			if(textAsset == null) {
				return false;
			}
			byte[] bytes = textAsset.bytes;
			Resolution resolution = DeviceHandler.GetResolutionForParams(fileName);
			SaveParametersToPersistentData(bytes, resolution);
			Debug.Log(string.Format("Saved camera parameters {0} to persistent data.", fileName));
			return true;
		}

		/// <summary>
		/// Deletes every existing file first, so after a save the folder holds only
		/// camera-params-WxH.bytes, e.g. camera-params-640x480.bytes. That is the file
		/// TryGetCachedDeviceParametersPath picks as the first entry.
		/// </summary>
		public static void SaveParametersToPersistentData(byte[] bytes, Resolution resolution) {
			string fileName = string.Format("camera-params-{0}x{1}.bytes", resolution.x, resolution.y);
			string dirPath = Application.persistentDataPath+"/"+_CalibrationDirectoryRelativePath;
			if(!Directory.Exists(dirPath)) {
				Directory.CreateDirectory(dirPath);
			}

			string[] files = Directory.GetFiles(dirPath);
			if(files != null && files.Length > 0) {
				foreach (string file in files)
				{
					File.Delete(file);
				}
			}

			string filePath = dirPath+"/"+fileName;
			File.WriteAllBytes(filePath, bytes);
		}
		
		/// <summary>
		/// Creates the folder if missing and returns false with null outputs when it is empty.
		/// Otherwise fileName drops the folder prefix with its separator and the last six
		/// characters, the length of ".bytes": .../camera-params-640x480.bytes yields
		/// camera-params-640x480.
		/// </summary>
		public static bool TryGetCachedDeviceParametersPath(out string filePath, out string fileName) {
			string dirPath = Application.persistentDataPath+"/"+_CalibrationDirectoryRelativePath;
			if(!Directory.Exists(dirPath)) {
				Directory.CreateDirectory(dirPath);
			}

			string[] files = Directory.GetFiles(dirPath);
			if(files == null || files.Length == 0) {
				filePath = null;
				fileName = null;
				return false;
			}
				
			filePath = files[0];
			string tempFileName = filePath.Substring(dirPath.Length+1);
			fileName = tempFileName.Substring(0, tempFileName.Length - ".bytes".Length);
			return true;
		}


		
		/// <summary>
		/// Any aspect that is not exactly 4:3, 16:10 included, lands in a 16x9 branch, and memory
		/// splits only the iOS cases.
		/// </summary>
		private static Device GetDefaultDevice() {
			bool is4x3 = Is4x3();
			Device result = Device.None;
			
			if(IsIOS()) {
				if(is4x3) {
					if(IsHigh()) {
						result = Device.UnknownAppleHigh4x3;
					} else {
						result = Device.UnknownApple4x3;
					}
				} else {
					if(IsHigh()) {
						result = Device.UnknownAppleHigh16x9;
					} else {
						result = Device.UnknownApple16x9;
					}
				}
			} else {
				if(is4x3) {
					result = Device.Unknown4x3;
				} else {
					result = Device.Unknown16x9;
				}
			}
			
			return result;
		}
	}
}
