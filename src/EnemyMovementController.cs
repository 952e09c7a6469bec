using UnityEngine;

/// <summary>
/// On an enemy tile beside its CharacterController2D: walks it toward left/right (set by
/// EnemyController.Move) at haxis × runSpeed and lets it fall under gravity; a gravity of 0 hovers.
/// </summary>
public class EnemyMovementController : MonoBehaviour
{
    public MovementConfig movement = new MovementConfig { gravity = -30f, runSpeed = 3f };

    /// <summary>
    /// Speed as a fraction of runSpeed (0, 0.5 or 1); the direction comes from left/right.
    /// </summary>
    [HideInInspector] public float haxis;
    [HideInInspector] public bool left;
    [HideInInspector] public bool right;

    private CharacterController2D _controller;
    private MovementConfig _defaultMovement;
    private Vector3 _velocity;

    void Awake()
    {
        _controller = GetComponent<CharacterController2D>();
        _defaultMovement = (MovementConfig)movement.Clone();
    }

    /// <summary>
    /// Standing still with the prefab's config again, which the behaviours may have changed.
    /// </summary>
    public void Reset()
    {
        movement = (MovementConfig)_defaultMovement.Clone();
        haxis = 0f;
        left = right = false;
        _velocity = Vector3.zero;
    }

    void Update()
    {
        _velocity.x = (right ? haxis : left ? -haxis : 0f) * movement.runSpeed;
        if (_controller.isGrounded || movement.gravity == 0f)
        {
            _velocity.y = 0f;
        }
        _velocity.y += movement.gravity * Time.deltaTime;
        _controller.move(_velocity * Time.deltaTime);
    }
}
