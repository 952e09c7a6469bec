/*
 * Renders an Enemy project by showing one frame of one of its animation states as a cached mesh,
 * and gives the Animator the controller matched to the enemy's type. SetControllerLookup must run
 * before SetProject, because SetProject reads the lookup. After that, SetCurrentState picks a
 * state and shows its first frame, and SetFrame swaps in other frames of that state.
 */
using System.Collections.Generic;
using ObberioVoxels;
using GarvaRio;
using UnityEngine;

public sealed class EnemyRenderer : BaseTileRenderer
{
    private Enemy _enemyProject;
    private Animation _animation;

    private Dictionary<EnemyOption, RuntimeAnimatorController> _controllerLookup;

    private AnimationOption _currentAnimationOption;

    [SerializeField]
    private Animator _animator;

    public Animator animator {get {return _animator;}}

    public void SetControllerLookup(ref Dictionary<EnemyOption, RuntimeAnimatorController> lookup)
    {
        _controllerLookup = lookup;
    }

    public override void SetProject(Project p)
    {
        if (p == null)
        {
            Debug.Log("Null Project when trying to render: " + transform.parent);
            this.enabled = false;
            return;
        }
        else if (!(p is Enemy))
        {
            Debug.Log("Project passed into enemy renderer is not an enemy. Type: " + p.type);
            this.enabled = false;
            return;
        }

        this.enabled = true;
        _enemyProject = p as Enemy;
        // Resetting to None lets the next SetCurrentState call apply even if it asks for Idle. The
        // mesh itself does not change until SetCurrentState or SetFrame runs.
        _currentAnimationOption = AnimationOption.None;

        _animation = _enemyProject.states[AnimationOption.Idle];

        _animator.runtimeAnimatorController = _controllerLookup[_enemyProject.enemyType];
    }

    public void SetCurrentState(AnimationOption nextState)
    {
        if (nextState == _currentAnimationOption)
            return;
        // The option is recorded before the lookup. So after a missing state has been asked for,
        // repeated requests for it return early above without logging again.
        _currentAnimationOption = nextState;

        // A missing state is logged and the current animation kept.
        if (!_enemyProject.states.ContainsKey(nextState))
        {
            Debug.LogError("Could not find: " + nextState + " for enemy: " + _enemyProject.enemyType);
            return;
        }

        _animation = _enemyProject.states[nextState];
        SetFrame(0);
    }

    public void SetFrame(int frameNumber)
    {
        // With 4 boards, frame 3 is the last one accepted; frame 4 logs an error and leaves the
        // mesh unchanged.
        if (frameNumber + 1 > _animation.boards.Count)
        {
            Debug.LogError("frameNumber exceeds _animation.boards.Count");
            return;
        }

        ObberioVoxels.CachedMesh mesh = MeshCache.GetMeshForBoard(_animation.boards[frameNumber]);
        mesh.RefreshExpirationTime();
        _meshFilter.sharedMesh = mesh.sharedMesh;
    }

    public void SetAnimationEnd()
    {
    }
}
