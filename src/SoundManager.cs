/*
 * Plays short UI sounds and a tire screech through pooled SoundObject instances. PlaySound uses an
 * AudioTypes value as an index into the serialized clip and mixer-group lists, so both lists must
 * follow the enum's order. The screech shares one SoundObject reference: PlayTireScreech fills it
 * and fades the volume in, and StopTireScreech fades it out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using GarnoNo;

/// <summary>
/// Order matters here: each value's integer is the index PlaySound reads from clips and groups.
/// </summary>
public enum AudioTypes
{
	Popup,
	SlideOpen,
	MenuScroll,
	Error,
	UnlockCar,
	RubyCollect,
	RubyBonus,
	HappySuccess,
	DailyClaim,
	DailyCarUnlock,
	Tick,
	Tock
}

/// <summary>
/// A concrete serializable subclass, so the generic clip list can be a serialized field.
/// </summary>
[Serializable]
public class ReorderableList_AudioClip : GenericList<AudioClip>
{
	// no implementation required
}

public class SoundManager : MonoSingleton<SoundManager>
{	
	[SerializeField]
	private ReorderableList_AudioClip clips;

	[SerializeField]
	private ReorderableList_AudioMixerGroup groups;

	[Header("Tire Screeching Settings")]
	#region Sound Settings
	[SerializeField]
	private List<AudioClip> tireScreechingClips = new List<AudioClip>();
	private SoundObject tireScreeching;

	[SerializeField]
	private AudioMixerGroup tireScreechingGroup;

	[SerializeField]
	private float ThrottleRate = 0.2f;
	[SerializeField]
	private float ThrottleMinT;
	[SerializeField]
	private float ThrottleSwitchTime = 0.05f;
	[SerializeField]
	private float ThrottleMaxT = 1.0f;
	[Range(0.0f, 1.0f)]
	public float ScreechVolume;
	#endregion

	void Awake()
	{
	}

	void Start ()
	{
	}
	
	public static void PlayTireScreech(float transitionTime = 0.2f)
	{
		// Each call replaces the shared reference with a fresh pooled object, so StopTireScreech
		// only reaches the latest one.
		Instance.tireScreeching = ObjectPooler.Instance.GetPooledObject<SoundObject>();
		Instance.tireScreeching.Play(Instance.tireScreechingClips.GetRandom(), Instance.tireScreechingGroup);

		// The tween runs on the SoundObject, so its "VolumeControl" receives each value; the fade
		// starts from the current volume, not from zero.
		iTween.ValueTo(Instance.tireScreeching.gameObject, iTween.Hash("name", "TireScreechingOn", "from", Instance.tireScreeching.volume ,"to", 1.0f, "time", transitionTime, "onupdate", "VolumeControl", "easetype", iTween.EaseType.easeOutSine));
	}

	public static void StopTireScreech(float transitionTime = 0.2f)
	{
		// Stopping the fade-in by name keeps it from fighting the fade-out; the shared reference
		// is only set by PlayTireScreech, so that must run first.
		iTween.StopByName(Instance.tireScreeching.gameObject, "TireScreechingOn");

			// On completion "Stop" runs on the SoundObject, and its cleanup coroutine then
			// deactivates it.
			iTween.ValueTo(Instance.tireScreeching.gameObject, iTween.Hash("name", "TireScreechingOff", "from", Instance.tireScreeching.volume, "to", 0.0f, "time", transitionTime, "onupdate", "VolumeControl", "oncomplete", "Stop", "easetype", iTween.EaseType.easeOutSine));
	}

	private void OnTireScreechPlayVolumeUpdate(float val)
	{
		Instance.tireScreeching.volume = val;	
	}	

	private void OnTireScreechPlayVolumeComplete()
	{
		Instance.tireScreeching.Stop();
	}

	public static void PlaySound(AudioTypes sound)
	{
		// For example, AudioTypes.Error is 3, so clips[3] and groups[3] are played.
		int index = (int)sound;

		SoundObject tmpSound = ObjectPooler.Instance.GetPooledObject<SoundObject>();
		tmpSound.transform.position = Instance.transform.position;
		// Pooled objects keep their last volume, such as 0 after a screech fade-out, so it is
		// reset to full.
		tmpSound.volume = 1.0f;
		tmpSound.Play(Instance.clips[index], Instance.groups[index]);
	}
}
