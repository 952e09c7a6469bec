using DeviceUtilities;
using UnityEngine;

/// <summary>
/// Added to the persistent prefab at start: the device's camera parameter file (DeviceHandler's pick from Resources/ardata)
/// is cached in the persistent folder, unless a cached one is there already.
/// </summary>
public class FetchCameraParams : MonoBehaviour
{
    void Start()
    {
        string filePath, fileName;
        if (!DeviceHandler.TryGetCachedDeviceParametersPath(out filePath, out fileName))
        {
            DeviceHandler.SaveFileFromResourcesToPersistentData(DeviceHandler.GetDeviceCameraParams());
        }
    }
}
