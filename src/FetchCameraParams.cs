using UnityEngine;

/// <summary>
/// Added to the persistent prefab at start for the device's camera parameters. Copying the device's
/// parameter file (DeviceHandler) comes with the camera-parameters tools, whose files don't build yet.
/// </summary>
public class FetchCameraParams : MonoBehaviour
{
}
