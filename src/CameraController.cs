/*
 * Wraps a camera and its SmoothFollow component to control field of view and follow offsets.
 * SetCameraAttributes applies a full set at once and keeps it, so that ResetFieldOfView can later
 * tween back to that FOV. GoToFieldOfView and ResetFieldOfView share one tween field and kill the
 * running tween before starting another.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class CameraController
{
    [Serializable]
    public class CameraAttributes
    {
        public float offsetX;
        public float offsetY;
        public float FOV;

        public override string ToString()
        {
            return "FOV: " + FOV + ", offsetX" + offsetX + ", offsetY" + offsetY;
        }
    }

    private Camera _camera;
    private SmoothFollow _camFollowComponent;
    private CameraAttributes _attributes;
    
    public CameraController(Camera camera)
    {
        _camera = camera;
        _camFollowComponent = camera.GetComponent<SmoothFollow>();
    }

    public void SetCameraAttributes(CameraAttributes attributes)
    {
        _attributes = attributes;
        // applied at once with no tween; a running FOV tween is killed so it can't overwrite it
        tween.Kill();
        SetFieldOfView(attributes.FOV);
        SetOffsetX(attributes.offsetX);
        SetOffsetY(attributes.offsetY);
    }
    
    public float GetFieldOfView()
    {
        return _camera.fieldOfView;
    }
    
    public void GoToFieldOfView(float size)
    {
        tween.Kill();
        // Tweens from the current FOV to the target over half a second.
        tween = DOTween.To(() => _camera.fieldOfView, fov => _camera.fieldOfView = fov, size, .5f);
        tween.Play();
    }
    
    public void ResetFieldOfView()
    {
        // There is nothing to return to until SetCameraAttributes has run.
        if (_attributes == null)
            return;
        
        var FOV = _attributes.FOV;
        tween.Kill();
        tween = DOTween.To(() => _camera.fieldOfView, fov => _camera.fieldOfView = fov, FOV, .5f);
        tween.Play();
    }
    
    public void SetFieldOfView(float size)
    {
        _camera.fieldOfView = size;
    }

    public void SetOffsetX(float xOffset)
    {
        // The offset is negated and only the x component is replaced: an offsetX of 2 gives
        // cameraOffset.x = -2, with y and z kept.
        _camFollowComponent.cameraOffset = new Vector3(-xOffset, _camFollowComponent.cameraOffset.y, _camFollowComponent.cameraOffset.z);
    }
    
    public void SetOffsetY(float yOffset)
    {
        _camFollowComponent.cameraOffset = new Vector3(_camFollowComponent.cameraOffset.x, -yOffset, _camFollowComponent.cameraOffset.z);
    }

    public void ToggleFollow()
    {
        _camFollowComponent.enabled = !_camFollowComponent.enabled;
    }

    /// <summary>
    /// Holds the single running FOV tween, which each new tween replaces.
    /// </summary>
    private TweenerCore<float, float, FloatOptions> tween;
}
