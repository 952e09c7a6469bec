using System.Collections.Generic;
using ObberioVoxels;
using GarvaRio;
using UnityEngine;

/*  Attach to a child of a Tile's root GameObject, renders the contents of a Project (Board/Animation) provided to 
 *  it at runtime.  Keeps a reference to the Project that it is currently rendering since the lifetimes of Project 
 *  content and of CachedMesh content are usually different and we don't want to lose the reference to that content
 *  when the mesh cache deletes the Mesh.
 * 
 *  Variable names:
 *      p is for Project
 */
public class TileRenderer : BaseTileRenderer
{
    public struct PlaybackOptions
    {
        public bool Play;
        public bool Loop;
    }

    protected float _framesPerSecond;
    protected float _frameDuration;
    protected int _currentFrameIndex;
    protected int _numberOfFrames;
    protected float _timeOfLastFrameChange;
    
    protected CachedMesh _currentMesh;

    protected Project _project;
    protected Animation _animation;

    protected PlaybackOptions _playbackOptions;

    [SerializeField]
    protected BuildColliderTrigger _colliderBuildTrigger;

    [SerializeField]
    protected PolygonCollider2D _collider;
    protected float _colliderExpirationTime;
    protected const float _ColliderLifetime = 3f;
    protected bool _colliderIsActive;

    protected List<CachedMesh> _boardMeshes = new List<CachedMesh>(4);

    protected int _currentColliderID = -1;

    public override void SetProject(Project p)
    {
        SetProject(p,
            new PlaybackOptions()
            {
                Loop = true,
                Play = true
            });
    }

    public void SetProject(Project p, PlaybackOptions playbackOptions)
    {
        // Resets the ID so the next active collider always reloads its paths.
        _currentColliderID = -1;

        if (p == null)
        {
            Debug.Log("Null Project when trying to render: " + transform.parent);
            this.enabled = false;
            return;
        }

        this.enabled = true;
        _playbackOptions = playbackOptions;
        _project = p;
        _boardMeshes.Clear();

        if (_project is Board)
        {
            _boardMeshes.Add(null);
            // A single Board is one frame; 4.5 fps only sets how often its mesh is checked.
            SetUpAnimationProperties(1, 4.5f);
            _currentFrameIndex = 0;

            // Backdated by a frame so the first Update draws at once.
            _timeOfLastFrameChange = Time.time - _frameDuration;
        }
        else
        {
            _animation = _project as Animation;
            int numOfBoards = _animation.boards.Count;
            for (int i = 0; i < numOfBoards; i++)
                _boardMeshes.Add(null);

            SetUpAnimationProperties(numOfBoards, _animation.GetFrameRate());

            // Frame follows global time, so animations of the same rate stay in step: 2.5 s at 4
            // fps is frame 10, index 2 of 4.
            int frame = Mathf.FloorToInt(Time.time * _framesPerSecond);
            _timeOfLastFrameChange = frame * _frameDuration;
            _currentFrameIndex = frame % _numberOfFrames;
        }
    }
    
    public void SetPlaybackOptions(PlaybackOptions options)
    {
        _playbackOptions = options;
    }

    public void SetFrame(int frame)
    {
        // Clamps to the frame range; shows only on the next frame step or Refresh.
        _currentFrameIndex = Mathf.Clamp(frame, 0, _numberOfFrames - 1);
    }

    /// <summary>
    /// fps must be nonzero, or the frame duration becomes infinite.
    /// </summary>
    public void SetFramesPerSecond(float fps)
    {
        _framesPerSecond = fps;
        _frameDuration = 1f / _framesPerSecond;
    }

    protected void SetUpAnimationProperties(int frameCount, float fps)
    {
        _numberOfFrames = frameCount;
        SetFramesPerSecond(fps);
    }

    /// <returns> false if collider is already active or if there's no mesh, else true </returns>
    public bool ActivateCollider()
    {
        // Needs a mesh, so this fails before the first Refresh has run.
        if (_colliderIsActive || _currentMesh == null)
            return false;

        _colliderExpirationTime = Time.time + _ColliderLifetime;
        _collider.enabled = _colliderIsActive = true;
        SetColliderPaths();
        return true;
    }

    /// <summary>
    /// Builds the collider paths lazily and keeps them on the CachedMesh for reuse.
    /// </summary>
    protected void UpdateCollider()
    {
        if (_currentMesh.colliderPaths == null)
        {
            Board b = !(_project is Board) ? _animation.boards[_currentFrameIndex] : _project as Board;
            _currentMesh.BuildCollider(b);
        }
    }

    /// <param name="enableTrigger"> set true if you want to reenable the collider reactivation trigger </param>
    public void DeactivateAndClearCollider(bool enableTrigger = true)
    {
        _collider.pathCount = 0;
        _collider.enabled = _colliderIsActive = false;
        _colliderExpirationTime = 0f;
        // The paths are gone, so the next activation sets them again.
        _currentColliderID = -1;

        if (enableTrigger)
            _colliderBuildTrigger.EnableTriggerCollider();
    }

    /// <summary>
    /// The collider stays on for _ColliderLifetime seconds, extended while the trigger cannot
    /// enable.
    /// </summary>
    protected void TryDeactivateCollider()
    {
        if (!_colliderIsActive)
            return;

        // if the collider is also too close, wait
        if (Time.time > _colliderExpirationTime)
        {
            // TryEnable failing renews the lifetime, leaving the collider active.
            if (!_colliderBuildTrigger.TryEnable())
                _colliderExpirationTime = Time.time + _ColliderLifetime;
            else
                _collider.enabled = _colliderIsActive = false;
        }
    }

    /// <summary>
    /// Only copies paths when the collider is active and the mesh has changed since the last copy.
    /// </summary>
    protected void SetColliderPaths()
    {
        if (!_colliderIsActive)
            return;

        if (_currentColliderID == _currentMesh.id)
            return; // the current mesh was already set into the collider

        _currentColliderID = _currentMesh.id;

        UpdateCollider();
        int pathCount = _currentMesh.colliderPaths.Count;
        _collider.pathCount = pathCount;
        for (int i = 0; i < pathCount; i++)
        {
            _collider.SetPath(i, _currentMesh.colliderPaths[i]);
        }
    }
    
    void Update()
    {
        // Adding a duration instead of setting to now keeps frames evenly spaced after a slow
        // frame.
        if (_timeOfLastFrameChange + _frameDuration < Time.time)
        {
            if (_playbackOptions.Play)
            {
                _currentFrameIndex = (_currentFrameIndex + 1) % _numberOfFrames;

                if (!_playbackOptions.Loop)
                {
                    // Without Loop the wrap to 0 is undone, so playback holds on the last frame.
                    if (_currentFrameIndex == 0)
                        _currentFrameIndex = _numberOfFrames - 1;
                }
            }

            Refresh();
            _timeOfLastFrameChange += _frameDuration;
        }

        TryDeactivateCollider();
    }

    /// <summary>
    /// Paths are set before the mesh is shown, so collider and picture match.
    /// </summary>
    public void Refresh()
    {
        _currentMesh = _boardMeshes[_currentFrameIndex];

        if (_currentMesh == null || _currentMesh.sharedMesh == null)
        {
            Board board = !(_project is Board) ? _animation.boards[_currentFrameIndex] : _project as Board;
            _currentMesh = MeshCache.GetMeshForBoard(board);
            _boardMeshes[_currentFrameIndex] = _currentMesh;
        }

        SetColliderPaths();
        _currentMesh.RefreshExpirationTime();
        _meshFilter.sharedMesh = _currentMesh.sharedMesh;
    }
}
