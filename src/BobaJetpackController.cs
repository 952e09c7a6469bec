/*
 * Drives the jetpack's particles and tilt for the Boba controller. On starts the particles, snaps
 * straight to the moving or stationary angle and enables the component, so that Update eases the
 * rotation toward the current target. Off stops the particles, disarms the controller's double
 * jump and disables the component.
 */
using UnityEngine;

public class BobaJetpackController : MonoBehaviour
{
    public bool isOn { get; private set; }
    
    [SerializeField]
    private BobaController _bobaMovementController;

    [SerializeField]
    private ParticleSystem _particles;

    [SerializeField]
    private float _movingAngle;

    [SerializeField]
    private float _stationaryAngle;

    [SerializeField]
    private float _trackingSpeed;

    private Quaternion _targetMovingRotation;
    private Quaternion _targetStationaryRotation;
    private Quaternion _currentTargetRotation;

    private void Awake()
    {
        _targetMovingRotation = Quaternion.Euler(0, 0, _movingAngle);
        _targetStationaryRotation = Quaternion.Euler(0, 0, _stationaryAngle);
    }

    public void On()
    {
        if (isOn)
            return;
        
        enabled = true;
        transform.localRotation = _bobaMovementController.shouldTiltRocketTail ?
            _targetMovingRotation :
            _targetStationaryRotation;
        _particles.Play(true);
        isOn = true;
    }

    public void Off()
    {
        if (!isOn)
            return;
        
        _particles.Stop(true);
        // Every switch-off of a running jetpack disarms the double jump, including running out of
        // thrust time or entering liquid.
        _bobaMovementController.SetDoubleJumpInactive();
        enabled = false;
        isOn = false;
    }

    private void Update()
    {
        _currentTargetRotation = _bobaMovementController.shouldTiltRocketTail ?
            _targetMovingRotation :
            _targetStationaryRotation;
        // With t = deltaTime * speed, each frame covers a share of the remaining angle. For
        // example, a speed of 10 at 0.016 s covers 16%, which gives an ease-out.
        transform.localRotation = Quaternion.Slerp(transform.localRotation,
            _currentTargetRotation, Time.deltaTime * _trackingSpeed);
    }
}
