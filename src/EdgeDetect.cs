/*
 * Probes walls and ground around an enemy with 2D raycasts and packs the results into a bit-flag
 * State that callers read through the accessor methods. Init must run first to cache the
 * controllers, the character's collider and the thresholds. Update then refreshes the wall, panic,
 * safe, hazardous and steep bits. CheckStranded is a separate on-demand query that leaves State
 * untouched. Both probes cast against the union of safe and avoid layers, so ground on any other
 * layer counts as no ground at all.
 */
using UnityEngine;

public class EdgeDetect
{
    private EnemyController _enemyController;
    private CharacterController2D _characterController;
    private Collider2D _characterCollider;
    private float _checkEdgesDistance;
    private float _checkEdgesInterval;
    private float _acceptablePenetrationDepth;
    private int _safeLayers;
    private int _avoidLayers;
    private float _avoidDropsFurtherThan;
    /// <summary>
    /// One-slot buffer reused by Update's forward wall cast, so only a single hit is ever examined.
    /// </summary>
    private RaycastHit2D[] _hits = new RaycastHit2D[1];
    
    /// <summary>
    /// Each flag is a distinct bit, so several can be set together. For example, a State of 18
    /// (binary 10010) means hazardous plus contacted wall.
    /// </summary>
    public const int EDGE_FLAG_SAFE = 1 << 0;
    public const int EDGE_FLAG_HAZARDOUS = 1 << 1;
    public const int EDGE_FLAG_STEEP = 1 << 2;
    public const int EDGE_FLAG_FACING_NEAR_WALL = 1 << 3;
    public const int EDGE_FLAG_CONTACTED_WALL = 1 << 4;
    public const int EDGE_FLAG_PANIC = 1 << 5;
    public const int EDGE_FLAG_STRANDED = 1 << 6;
    
    public int State
    {
        get;
        private set;
    }
    
    public void Init(EnemyController enemyController, CharacterController2D characterController, float checkEdgesDistance = 1.25f, float acceptablePenetrationDepth = 0.75f, int safeLayers = 0, int avoidLayers = 0, float avoidDropsFurtherThan = 1f)
    {
        _enemyController = enemyController;
        _characterController = characterController;
        _characterCollider = _characterController.GetComponent<Collider2D>();
        _checkEdgesDistance = checkEdgesDistance;
        _acceptablePenetrationDepth = acceptablePenetrationDepth;
        _safeLayers = safeLayers;
        _avoidLayers = avoidLayers;
        _avoidDropsFurtherThan = avoidDropsFurtherThan;
    }
    
    public bool IsSafe()
    {
        return (State & EDGE_FLAG_SAFE) > 0;
    }

    public bool IsSteep()
    {
        return (State & EDGE_FLAG_STEEP) > 0;
    }
    
    public bool IsHazardous()
    {
        return (State & EDGE_FLAG_HAZARDOUS) > 0;
    }
    
    public bool DidContactWall()
    {
        return (State & EDGE_FLAG_CONTACTED_WALL) > 0;
    }
    
    public bool IsFacingNearWall()
    {
        return (State & EDGE_FLAG_FACING_NEAR_WALL) > 0;
    }
    
    public bool ShouldPanic()
    {
        return (State & EDGE_FLAG_PANIC) > 0;
    }
    
    public bool CheckStranded()
    {
        int layers = _avoidLayers | _safeLayers;
        RaycastHit2D[] wallChecks = new RaycastHit2D[1];
        // Walls within checkEdgesDistance on both sides mean the enemy is boxed in, without
        // checking the ground at all.
        if (_characterCollider.Raycast(Vector2.right, wallChecks, _checkEdgesDistance, layers) > 0 &&
            _characterCollider.Raycast(Vector2.left, wallChecks, _checkEdgesDistance, layers) > 0)
        {
            return true;
        }
        
        // Casts straight down without limit from points checkEdgesDistance to each side of the
        // transform. A side with no hit, or with a drop longer than avoidDropsFurtherThan, counts
        // as unwalkable.
        RaycastHit2D rightHit = Physics2D.Raycast(_characterController.transform.position + Vector3.right * _checkEdgesDistance, Vector2.down,
            Mathf.Infinity, layers);
        RaycastHit2D leftHit = Physics2D.Raycast(_characterController.transform.position + Vector3.left * _checkEdgesDistance, Vector2.down,
            Mathf.Infinity, layers);

        if (!leftHit && !rightHit)
        {
            return true;
        }

        // The enemy is stranded only when no side offers a short drop. For example, with the
        // default threshold of 1, a left drop of 0.5 and nothing on the right gives false, because
        // the left side is walkable.
        if (!leftHit)
        {
            if (rightHit.distance > _avoidDropsFurtherThan)
            {
                return true;
            }
        }
        else if (!rightHit)
        {
            if (leftHit.distance > _avoidDropsFurtherThan)
            {
                return true;
            }
        }
        else if (leftHit.distance > _avoidDropsFurtherThan && rightHit.distance > _avoidDropsFurtherThan)
        {
            return true;
        }

        return false;
    }
    
    public void Update()
    {
        int layers = _avoidLayers | _safeLayers;
        
        // Touching a wall implies facing one, so both bits are set. The panic bit is left at
        // whatever the previous Update gave it.
        if (_characterController.collisionState.left || _characterController.collisionState.right)
        {
            State |= EDGE_FLAG_CONTACTED_WALL;
            State |= EDGE_FLAG_FACING_NEAR_WALL;
        }
        else
        {
            State &= ~EDGE_FLAG_CONTACTED_WALL;

            if (_characterCollider.Raycast(_enemyController.IsFacingRight() ? Vector2.right : Vector2.left, _hits, _checkEdgesDistance, layers) > 0)
            {
                State |= EDGE_FLAG_FACING_NEAR_WALL;
                
                // Panics only when the wall is both closer than acceptablePenetrationDepth and on
                // an avoid layer. With the defaults, a hazard 0.5 away panics, while one 1.0 away
                // is still inside the 1.25 cast but does not.
                if (_hits[0].distance < _acceptablePenetrationDepth && (_avoidLayers & (1 << _hits[0].transform.gameObject.layer)) > 0)
                {
                    State |= EDGE_FLAG_PANIC;
                }
                else
                {
                    State &= ~EDGE_FLAG_PANIC;
                }
            }
            else
            {
                State &= ~EDGE_FLAG_FACING_NEAR_WALL;
                State &= ~EDGE_FLAG_PANIC;
            }
        }
        
        // Ground probe ahead: it starts checkEdgesDistance in front of the transform on the facing
        // side and casts down without limit.
        RaycastHit2D hit = Physics2D.Raycast(_characterController.transform.position + (_enemyController.IsFacingRight() ? Vector3.right : Vector3.left) * _checkEdgesDistance, Vector2.down,
            Mathf.Infinity, layers);
        if (hit)
        {
            // Starts from safe and lets the two checks below demote it. Ground that is on an avoid
            // layer and also a long drop ends with both hazardous and steep set.
            State |= EDGE_FLAG_SAFE;
            State &= ~EDGE_FLAG_HAZARDOUS;
            State &= ~EDGE_FLAG_STEEP;
            
            if ((_avoidLayers & (1 << hit.transform.gameObject.layer)) > 0)
            {
                State |= EDGE_FLAG_HAZARDOUS;
                State &= ~EDGE_FLAG_SAFE;
            }
            if (hit.distance > _avoidDropsFurtherThan)
            {
                State |= EDGE_FLAG_STEEP;
                State &= ~EDGE_FLAG_SAFE;
            }
        }
        else
        {
            // Nothing below at all (the world's edge) is the steepest drop.
            State |= EDGE_FLAG_STEEP;
            State &= ~EDGE_FLAG_SAFE;
        }
    }
}
