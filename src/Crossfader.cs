/*
 * Fades music linearly from one AudioSource to another over a set time, starting at a given
 * unscaled time. The owner calls Initialize once, then UpdateFade every frame, and Stop ends the
 * fade early or when it completes.
 */
using UnityEngine;

public class CrossFader
{
    bool _fading;
    float _timeStart;
    float _timeDuration;

    AudioSource _startSource;
    AudioSource _endSource;
    
    public void Initialize(AudioSource startSource, AudioSource endSource, float startTime, float fadeDuration)
    {
        _fading = true;
        
        _startSource = startSource;
        _startSource.volume = SoundManager.Instance.musicVolume;

        _endSource = endSource;
        _endSource.volume = 0;
        
        _timeStart = startTime;
        _timeDuration = fadeDuration;
    }

    public void Stop()
    {
        // Volumes are restored only while a fade is running, so calling Stop again does nothing.
        // Both sources go back to full musicVolume, not just the end source.
        if (_fading)
        {
            _fading = false;
            if(_startSource != null)
                _startSource.volume = SoundManager.Instance.musicVolume;
            if(_endSource != null)
                _endSource.volume = SoundManager.Instance.musicVolume;

        }
    }
    
    public void UpdateFade()
    {
        if (!_fading)return;
        // Unscaled time keeps the fade moving even when Time.timeScale is changed or zero.
        if (Time.unscaledTime < _timeStart)return;

        // dt is the fraction of the fade elapsed, clamped to 1. For example, 2.5 s into a 5 s fade
        // gives 0.5, so each source plays at half of musicVolume.
        float dt = Mathf.Min(1f, (Time.unscaledTime - _timeStart) / _timeDuration);
        if (1 <= dt)  
        {
            Stop();
            return;
        }
            
        _startSource.volume = SoundManager.Instance.musicVolume - dt * SoundManager.Instance.musicVolume;
        _endSource.volume = dt * SoundManager.Instance.musicVolume;
    }
}
