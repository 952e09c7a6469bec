/*
 * Plays its clip through SoundManager on its mixer group, either in Awake or when a UIButton on
 * the same object is clicked. The click handler is attached in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Sound : MonoBehaviour {

	[Header("Wire Deps")]
	public AudioClip clip;
	public AudioMixerGroup mixChannel;
	
	[Header("State Tracking")]
	public bool playOnAwake;
	public bool playOnClick = false;
	
	UIButton _uiButton;

	void Awake ()
	{
		if(playOnAwake)
			Play();

		if(playOnClick)
		{
			_uiButton = GetComponent<UIButton>();
			
			if(_uiButton != null )
				_uiButton.OnClick += handleClick;
		}
	
	}

	void OnDestroy ()
	{
		// remove button linkage maps to stop null reference errors
		if(_uiButton != null && playOnClick)
			_uiButton.OnClick -= handleClick;

	
 }

	public void Play(bool varied = false)
	{
		// The varied path ignores mixChannel and plays on SoundManager's mixChannels[1] source,
		// with a pitch picked between 0.95 and 1.05.
		if (varied) {
		    SoundManager.Instance.PlayGameSoundEffectPitchRange(clip, 0.95f, 1.05f);
		}
		else {
		    SoundManager.Instance.PlaySound(this);
        }
		
	}


	void handleClick()
	{

		Play();
	}

}
