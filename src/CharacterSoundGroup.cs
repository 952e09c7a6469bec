using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// As a struct, assigning a group copies its clip and mixer references.
/// </summary>
[System.Serializable]
public struct CharacterSoundGroup {
    public AudioClip jump;
    public AudioClip doubleJump;
    public AudioClip land;
    public AudioClip meleeAttack1;
    public AudioClip meleeAttack2;
    public AudioClip hurt;
    public AudioClip death;
    public AudioMixerGroup mixChannel;
}
