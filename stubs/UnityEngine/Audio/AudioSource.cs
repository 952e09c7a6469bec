// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): nothing sounds; play state and time advance in real time.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Public for Resources' blank placeholders: a silent one-second clip.
        public AudioClip() { }

        public int samples { get; private set; } = 44100;
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The stream argument is ignored here and no sample data is kept, whereas Unity uses it to
        /// choose a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float delay, oneShotLeft, volumeValue = 1f;

        public AudioClip clip { get; set; }
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time { get; set; }
        public bool isPlaying => playing && !paused || oneShotLeft > 0f;

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            this.delay = delay;
            time = 0f;
            playing = clip != null;
            paused = false;
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored here, and a one-shot only keeps isPlaying true for the clip's
        /// length over |pitch| (pitch floored at 0.01), so a 2 s clip at pitch 2 counts for 1 s;
        /// Unity plays it scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && isActiveAndEnabled) oneShotLeft = Mathf.Max(oneShotLeft, clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        }
        public void Stop()
        {
            playing = paused = false;
            oneShotLeft = time = 0f;
        }
        public void Pause() => paused = playing;
        public void UnPause() => paused = false;

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        void OnDisable() => Stop();

        // Audio runs in real time, whatever the time scale.
        void Update()
        {
            float dt = Time.unscaledDeltaTime;
            oneShotLeft = Mathf.Max(0f, oneShotLeft - dt);
            if (!playing || paused) return;
            if (delay > 0f) { delay -= dt; return; }
            time += dt * Mathf.Abs(pitch);
            if (clip == null || time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> values = new System.Collections.Generic.Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned, unlike Unity, which returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        // For the start program, which builds the mixer that the scenes' sources output to.
        public AudioMixerGroup(string name, AudioMixer mixer) { this.name = name; audioMixer = mixer; }
        public AudioMixer audioMixer { get; }
    }
}
