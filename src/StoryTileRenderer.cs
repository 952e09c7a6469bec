/*
 * Steps through frames the same way TileRenderer does, and also sets the particle system shape's
 * mesh to the mesh being shown.
 */
using UnityEngine;

public class StoryTileRenderer : TileRenderer
{
    [HideInInspector]
    public ParticleSystem particles;
    [HideInInspector]
    public ParticleSystem.ShapeModule shape;

    void Update ()
    {
        if (_timeOfLastFrameChange + _frameDuration < Time.time)
        {
            if (_playbackOptions.Play)
            {
                _currentFrameIndex = (_currentFrameIndex + 1) % _numberOfFrames;

                // With Loop off the wrap to 0 is undone: with 4 frames, index 3 stays at 3.
                if (!_playbackOptions.Loop)
                {
                    if (_currentFrameIndex == 0)
                        _currentFrameIndex = _numberOfFrames - 1;
                }
            }

            _currentMesh = _boardMeshes[_currentFrameIndex];

            // An empty slot, or one whose sharedMesh is null, is fetched again from MeshCache and
            // stored back.
            if (_currentMesh == null || _currentMesh.sharedMesh == null)
            {
                GarvaRio.Board board = !(_project is GarvaRio.Board) ? 
                    _animation.boards[_currentFrameIndex] : 
                    _project as GarvaRio.Board;
                _currentMesh = ObberioVoxels.MeshCache.GetMeshForBoard(board);
                _boardMeshes[_currentFrameIndex] = _currentMesh;
            }

            SetColliderPaths();
            _currentMesh.RefreshExpirationTime();
            _meshFilter.sharedMesh = _currentMesh.sharedMesh;
            shape.mesh = _meshFilter.sharedMesh;
            
            // Advancing by one frame duration instead of jumping to Time.time keeps the cadence;
            // after a stall, frames catch up at one per Update.
            _timeOfLastFrameChange += _frameDuration;
        } 

        TryDeactivateCollider();
    }
}
