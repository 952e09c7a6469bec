/*
 * Throws a thermal detonator from the player's position when Z is pressed or an attack drag is
 * released, if a bomb can be taken from the inventory.
 */
using UnityEngine;

public class ThermalDetonatorController : MonoBehaviour
{
    private GameplayInput _gameplayInput;

    private void OnEnable()
    {
        if (_gameplayInput == null)
        {
            _gameplayInput = GameplayInput.Instance;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            DropDetonator();
        }

        if (_gameplayInput.AttackDragReleasedThisFrame)
        {
            DropDetonator();
        }
    }

    private void DropDetonator()
    {
        // A detonator spawns only if one bomb is taken from the inventory.
        if (GameplayController.Instance.player.inventory.UseBombs(1))
        {
            ThermalDetonator detonator = GameplayPool.Instance.SpawnDetonator();
            detonator.Throw(GameplayController.Instance.player.transform);
        }
    }
}
