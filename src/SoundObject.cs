/*
 * Wraps the AudioSource on a pooled object: Play sets clip and mixer group, starts playback and
 * starts a coroutine that deactivates the object once the source stops. Stop and the VolumeControl
 * tween callback act on the same source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundObject : GarnoNo.PoolableObject
{
	#region Variables
	private AudioSource _source;
	#endregion

	#region Properties
	public AudioClip Clip
	{
		get { return source.clip; }
		set { source.clip = value; }
	}
	public AudioMixerGroup Group
	{
		get { return source.outputAudioMixerGroup; }
		set { source.outputAudioMixerGroup = value; }
	}

	public float volume
	{
		get { return source.volume; }
		set { source.volume = value; }
	}

	private AudioSource source
	{
		// Looks up the AudioSource once and caches it for later calls.
		get { return _source ?? (_source = GetComponent<AudioSource>()); }
	}
	#endregion

	#region Public Methods

	public void Play(AudioClip clip, AudioMixerGroup group)
	{
		Clip = clip;
		Group = group;
		source.Play();

		StartCoroutine(CleanupRoutine());
	}

	public void Stop()
	{
		source.Stop();
	}

	#endregion

	#region Private Methods
	private IEnumerator CleanupRoutine()
	{
		// Waits at least one frame before the first isPlaying check.
		yield return null;

		// Ends on natural clip end or after Stop, since either clears isPlaying.
		while (source.isPlaying)
		{
			yield return null;
		}

		Deactivate();
	}

	#endregion

	#region Override Methods
	public override void CleanUp()
	{
	}

	public override void Init()
	{
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// Target of iTween "onupdate" tweens run on this object.
	/// </summary>
	public void VolumeControl(float val)
	{
		volume = val;
	}
	#endregion
}
