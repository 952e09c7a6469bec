/*
 * Singleton that creates one AudioSource per mixer group, keyed by group in a static dictionary.
 * Play methods look up a source by group or index and play clips one-shot or looping. Sources that
 * play are recorded in currentlyPlaying so StopAll can halt them. A CrossFader, ticked in Update,
 * blends the theme intro into the looping theme. mixChannels needs at least four entries: 0 and 1
 * get sfxVolume, and 2 and 3 get musicVolume.
 */
using System.Collections.Generic;
using GarvaRio;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public static bool InitComplete;

    public static Dictionary<AudioMixerGroup, AudioSource> Sources;
    public AudioMixerGroup[] mixChannels;

    [HideInInspector] public List<AudioSource> currentlyPlaying;

    public AudioClip mainTheme;
    public AudioClip mainThemeIntro;
    public AudioClip builderMusic;
    public AudioClip arcadeMusic;
    public AudioClip storySelectMusic;
    public AudioMixerGroup mainThemeChannel;
    public AudioMixerGroup crossFadeChannel;
    
    Dictionary<Locale, AudioClip> levelMusicLoopkup;
    public AudioClip[] levelMusic;
    public Locale[] localeMapForLevelMusic;

    public float musicVolume;
    public float sfxVolume;

    CrossFader _fader;

    void Awake()
    {
        // A second manager removes itself, so only the first one's sources are used.
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("<color=cyan>SoundManager already exists. Destroying duplicate.</color>");
            Destroy(gameObject);
            return;
        }

        // InitComplete is static, so setup runs once per session; any instance reaching this line
        // afterwards leaves Instance and Sources as they are.
        if (InitComplete) return;

        Instance = this;
        Sources = new Dictionary<AudioMixerGroup, AudioSource>();
        levelMusicLoopkup = new Dictionary<Locale, AudioClip>();

        // localeMapForLevelMusic and levelMusic are parallel arrays, so levelMusic must be at
        // least as long. A repeated locale makes Add throw.
        for (int i = 0; i < localeMapForLevelMusic.Length; i++)
        {
            levelMusicLoopkup.Add(localeMapForLevelMusic[i], levelMusic[i]);
        }

        foreach (var channel in mixChannels)
        {
            var source = gameObject.AddComponent<AudioSource>();
            source.outputAudioMixerGroup = channel;
            source.playOnAwake = false;
            Sources.Add(channel, source);
        }

        // PrefsManager.Instance must already exist when this Awake runs.
        musicVolume = PrefsManager.Instance.musicVolume;
        sfxVolume = PrefsManager.Instance.sfxVolume;
        updateVolumes();
        _fader = new CrossFader();
        InitComplete = true;
    }

    public void updateVolumes()
    {
        Sources[mixChannels[0]].volume = sfxVolume;
        Sources[mixChannels[1]].volume = sfxVolume;
        Sources[mixChannels[2]].volume = musicVolume;
        Sources[mixChannels[3]].volume = musicVolume;
    }

    public void PlayTheme()
    {
        // The loop starts 5 s before the intro ends, and the fade begins at that same moment and
        // lasts 5 s. For example, a 30 s intro starts the loop at 25 s, and the loop reaches full
        // volume at 30 s.
        PlayMusic(mainTheme, mainThemeChannel, mainThemeIntro.length - 5);
        PlayOneShot(Sources[crossFadeChannel], mainThemeIntro);

        var startSource = Sources[crossFadeChannel];
        var endSource   = Sources[mainThemeChannel];
        
        _fader.Initialize(startSource, endSource, Time.unscaledTime + mainThemeIntro.length - 5f, 5f);
    }

    public void PlayBuilderMusic()
    {
        // Stopping the fader first keeps a pending theme fade from changing the new music's
        // volume.
        _fader.Stop();
        PlayMusic(builderMusic, mainThemeChannel);
    }

    public void PlayArcadeMusic()
    {
        _fader.Stop();
        PlayMusic(arcadeMusic, mainThemeChannel);
    }

    public void PlayStorySelectMusic()
    {
        _fader.Stop();
        PlayMusic(storySelectMusic, mainThemeChannel);
    }

    public void PlayMusic(Sound sound)
    {
        PlayMusic(sound.clip, sound.mixChannel);
    }

    public void PlayMusic(Locale locale)
    {
        PlayMusic(levelMusicLoopkup[locale], mainThemeChannel);
    }

    public void PlayMusic(AudioClip clip, AudioMixerGroup mixChannel, float delayInSeconds = 0)
    {
        // The main theme source stops whatever mixChannel is given, so starting any music track
        // ends the current one on that source.
        Sources[mainThemeChannel].Stop();

        AudioSource source = Sources[mixChannel];
        source.loop = true;
        source.clip = clip;
        source.PlayDelayed(delayInSeconds);
        // The Contains check keeps each source in the list once, so StopAll stops it once.
        if (!currentlyPlaying.Contains(source)) currentlyPlaying.Add(source);
    }

    public void PlaySound(Sound sound)
    {
        AudioSource source = Sources[sound.mixChannel];
        AudioClip clip = sound.clip;

        // Sources are shared per channel, so pitch is reset in case a pitch-range call left a
        // random pitch on it.
        source.pitch = 1.0f;
        PlayOneShot(source, clip);
    }

    public void PlaySound(AudioClip clip, AudioMixerGroup mixGroup)
    {
        AudioSource source = Sources[mixGroup];
        source.pitch = 1.0f;
        PlayOneShot(source, clip);
    }

    public void PlayGameSoundEffectPitchRange(AudioClip clip, float pitchMin, float pitchMax)
    {
        AudioSource source = Sources[mixChannels[1]];
        // Both the min and max values can come up.
        source.pitch = Random.Range(pitchMin, pitchMax);
        PlayOneShot(source, clip);
    }

    public void PlayEditorSoundEffect(AudioClip clip)
    {
        AudioSource source = Sources[mixChannels[0]];
        PlayOneShot(source, clip);
    }

    /// <summary>
    /// A call passing only a clip binds to the one-argument overload above, which leaves pitch as
    /// it was. This overload is reached only when loop is passed.
    /// </summary>
    public AudioSource PlayEditorSoundEffect(AudioClip clip, bool loop = false)
    {
        AudioSource source = Sources[mixChannels[0]];
        source.pitch = 1.0f;

        if (loop)
        {
            // loop is never set back to false in this class, so a later PlayMusic or Play on this
            // source also loops.
            source.loop = true;
            source.clip = clip;
            source.Play();
        }
        else
        {
            PlayOneShot(source, clip);
        }

        return source;
    }

    public void PlayGameSoundEffect(AudioClip clip)
    {
        AudioSource source = Sources[mixChannels[1]];
        source.pitch = 1.0f;
        PlayOneShot(source, clip);
    }

    /// <summary>
    /// As with the editor overloads, this is reached only when loop or mixChannel is passed.
    /// mixChannel is an index into mixChannels, not a group.
    /// </summary>
    public AudioSource PlayGameSoundEffect(AudioClip clip, bool loop = false, int mixChannel = 1)
    {
        AudioSource source = Sources[mixChannels[mixChannel]];
        source.pitch = 1.0f;

        if (loop)
        {
            source.loop = true;
            source.clip = clip;
            source.Play();
        }
        else
        {
            PlayOneShot(source, clip);
        }

        return source;
    }

    public void PlayOneShot(AudioSource source, AudioClip clip)
    {
        if (!currentlyPlaying.Contains(source)) currentlyPlaying.Add(source);
        source.PlayOneShot(clip);
    }

    /// <summary>
    /// force stops every source in Sources but leaves the fader running and currentlyPlaying
    /// unchanged. The normal path stops only tracked sources, stops the fader and clears the list.
    /// </summary>
    public void StopAll(bool force = false)
    {
        if (force)
        {
            foreach (var source in Sources)
            {
                // Unity's bool check skips sources whose component has been destroyed.
                if (source.Value && source.Value.isPlaying)
                {
                    source.Value.Stop();
                }
            }

            return;
        }
        
        foreach (var source in currentlyPlaying)
        {
                source.Stop();
        }

        _fader.Stop();
        currentlyPlaying.Clear();
    }

    void Update()
    {
        // The null check covers an instance whose Awake returned before creating the fader.
        _fader?.UpdateFade();
    }
}
