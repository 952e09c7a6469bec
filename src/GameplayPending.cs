// Temporary: AssetManager.SetCharacterMovementParams takes the hero's CharacterSwapController, and
// CameraController needs the camera's SmoothFollow; their files don't build before the gameplay comes.
// Delete this file when CharacterSwapController.cs and CharacterMovementController2D.cs come off
// Game.csproj's exclusion list and SmoothFollow is written.
using UnityEngine;

public class CharacterSwapController : MonoBehaviour
{
    public CharacterMovementController2D playerMovement;
    public CharacterMovementController2D[] characterControllers;
}

public abstract class CharacterMovementController2D : MonoBehaviour
{
    public CharacterAttrubites attributes;
    public MovementConfig movement;
    public WaterMovementConfig waterMovement;
    public CameraController.CameraAttributes cameraAttributes;

    public void Reset()
    {
    }
}

public class SmoothFollow : MonoBehaviour
{
    public Vector3 cameraOffset;
}
