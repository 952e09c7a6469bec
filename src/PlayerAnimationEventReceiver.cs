/*
 * Forwards each public call, one to one, to a method of the serialized melee or ranged controller.
 */
using UnityEngine;

public class PlayerAnimationEventReceiver : MonoBehaviour
{
    [SerializeField]
    private MeleeController _meleeController;
    [SerializeField]
    private RangedController _rangedController;

    public void MeleeAttack(int colliderID)
    {
        _meleeController.TryHit(colliderID);
    }

    public void PlayMeleeSound1()
    {
        _meleeController.PlayMeleeSound1();
    }

    public void PlayMeleeSound2()
    {
        _meleeController.PlayMeleeSound2();
    }

    public void PlayAlternatingMeleeSound()
    {
        _meleeController.PlayAlternatingMeleeSound();
    }

    public void PlayRandomMeleeSound()
    {
        _meleeController.PlayRandomMeleeSound();
    }

    public void EnableAttack()
    {
        _meleeController.EnableAttack();
    }

    public void InterruptAttack()
    {
        _meleeController.EndHit();
    }

    /// <summary>
    /// Shot timing calls go to the ranged controller; every other call goes to the melee
    /// controller.
    /// </summary>
    public void SetShotShouldEnd()
    {
        _rangedController.SetShotShouldEnd();
    }

    public void ShotFrameElapsed()
    {
        _rangedController.ShotFrameElapsed();
    }
}
