// Stand-in for Prime31's CharacterController2D: moves its box by rows of rays against the platform layers (one-way
// platforms too when going down), clamps the move at the hits, keeps the collision state and passes trigger messages on.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D))]
public class CharacterController2D : MonoBehaviour
{
    public class CharacterCollisionState2D
    {
        public bool right, left, above, below, becameGroundedThisFrame, wasGroundedLastFrame;

        public bool hasCollision() => below || right || left || above;

        public void reset() => right = left = above = below = becameGroundedThisFrame = false;
    }

    public event Action<RaycastHit2D> onControllerCollidedEvent;
    public event Action<Collider2D> onTriggerEnterEvent, onTriggerStayEvent, onTriggerExitEvent;

    // Rays start this far inside the box.
    [SerializeField] float _skinWidth = 0.02f;
    public LayerMask platformMask = 0;
    public LayerMask oneWayPlatformMask = 0;
    public int totalHorizontalRays = 8;
    public int totalVerticalRays = 4;

    public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();
    [NonSerialized] public Vector3 velocity;

    BoxCollider2D box;
    float verticalDistanceBetweenRays, horizontalDistanceBetweenRays;
    readonly List<RaycastHit2D> hits = new List<RaycastHit2D>();

    public float skinWidth
    {
        get => _skinWidth;
        set
        {
            _skinWidth = value;
            recalculateDistanceBetweenRays();
        }
    }

    public BoxCollider2D boxCollider
    {
        get
        {
            if (box == null) box = GetComponent<BoxCollider2D>();
            return box;
        }
    }

    public bool isGrounded => collisionState.below;

    void Awake()
    {
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        recalculateDistanceBetweenRays();
    }

    void OnTriggerEnter2D(Collider2D col) => onTriggerEnterEvent?.Invoke(col);
    void OnTriggerStay2D(Collider2D col) => onTriggerStayEvent?.Invoke(col);
    void OnTriggerExit2D(Collider2D col) => onTriggerExitEvent?.Invoke(col);

    // The ray spacing from the box's size, scale and skin; again after any of them changed.
    public void recalculateDistanceBetweenRays()
    {
        Vector3 scale = transform.lossyScale;
        verticalDistanceBetweenRays = (boxCollider.size.y * Mathf.Abs(scale.y) - 2f * _skinWidth) / (totalHorizontalRays - 1);
        horizontalDistanceBetweenRays = (boxCollider.size.x * Mathf.Abs(scale.x) - 2f * _skinWidth) / (totalVerticalRays - 1);
    }

    public void move(Vector3 deltaMovement)
    {
        collisionState.wasGroundedLastFrame = collisionState.below;
        collisionState.reset();
        hits.Clear();
        Bounds b = boxCollider.bounds;
        Vector2 min = (Vector2)b.min + new Vector2(_skinWidth, _skinWidth), max = (Vector2)b.max - new Vector2(_skinWidth, _skinWidth);
        // A ray that starts inside a collider hits it at once, so a body that starts a little inside the ground (as an
        // enemy tile does, its box sunk below its cell) stands on it and rises out by the skin width.
        if (deltaMovement.x != 0f) MoveHorizontally(ref deltaMovement, min, max);
        if (deltaMovement.y != 0f) MoveVertically(ref deltaMovement, min, max);
        deltaMovement.z = 0f;
        transform.Translate(deltaMovement, Space.World);
        if (Time.deltaTime > 0f) velocity = deltaMovement / Time.deltaTime;
        collisionState.becameGroundedThisFrame = collisionState.below && !collisionState.wasGroundedLastFrame;
        foreach (RaycastHit2D hit in hits) onControllerCollidedEvent?.Invoke(hit);
    }

    // A column of rays from the leading side, bottom to top; each hit shortens the move and the rays after it.
    void MoveHorizontally(ref Vector3 delta, Vector2 min, Vector2 max)
    {
        bool right = delta.x > 0f;
        Vector2 dir = right ? Vector2.right : Vector2.left, start = new Vector2(right ? max.x : min.x, min.y);
        float distance = Mathf.Abs(delta.x) + _skinWidth;
        for (int i = 0; i < totalHorizontalRays; i++)
        {
            RaycastHit2D hit = Physics2D.Raycast(start + Vector2.up * (i * verticalDistanceBetweenRays), dir, distance, platformMask);
            if (!hit) continue;
            delta.x = (hit.distance - _skinWidth) * dir.x;
            distance = hit.distance;
            if (right) collisionState.right = true;
            else collisionState.left = true;
            hits.Add(hit);
            if (distance < _skinWidth + 0.001f) break;
        }
    }

    // A row of rays from the leading side, already moved sideways, left to right.
    void MoveVertically(ref Vector3 delta, Vector2 min, Vector2 max)
    {
        bool up = delta.y > 0f;
        Vector2 dir = up ? Vector2.up : Vector2.down, start = new Vector2(min.x + delta.x, up ? max.y : min.y);
        float distance = Mathf.Abs(delta.y) + _skinWidth;
        int mask = up ? (int)platformMask : platformMask | oneWayPlatformMask;
        for (int i = 0; i < totalVerticalRays; i++)
        {
            RaycastHit2D hit = Physics2D.Raycast(start + Vector2.right * (i * horizontalDistanceBetweenRays), dir, distance, mask);
            if (!hit) continue;
            delta.y = (hit.distance - _skinWidth) * dir.y;
            distance = hit.distance;
            if (up) collisionState.above = true;
            else collisionState.below = true;
            hits.Add(hit);
            if (distance < _skinWidth + 0.001f) break;
        }
    }
}
