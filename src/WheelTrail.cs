/*
 * A pooled wheel trail. Init clears and enables the trail; Fadeout waits 3 s, fades both ends'
 * alpha to 0 over 0.5 s, then deactivates the object. CleanUp disables the trail, stops tweens and
 * restores the starting alphas, so a reused trail looks as it did on first use. ChangeTrailColor
 * changes only RGB and keeps those starting alphas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarnoNo;

public class WheelTrail : PoolableObject
{
	#region Variables

		[SerializeField]
		private TrailRenderer trail;

		/// <summary>
		/// Read once in Awake, before any fade changes them.
		/// </summary>
		private float initStartAlpha;
		private float initEndAlpha;

		#endregion


	#region Public Functions

	public override void CleanUp()
	{
		trail.enabled = false;

		iTween.Stop(gameObject);
		StopCoroutine(FadeOutRoutine());

		// Keeps the current RGB but restores the starting alphas after a fade to 0.
		ChangeTrailColor(trail.startColor);
	}

	public void ChangeTrailColor(Color newColor)
	{
		trail.startColor = newColor.ChangeAlpha(initStartAlpha);
		trail.endColor = newColor.ChangeAlpha(initEndAlpha);
	}

	#endregion

	#region Private Functions

	void Awake()
	{
		initStartAlpha = trail.startColor.a;
		initEndAlpha = trail.endColor.a;
	}

	public override void Init()
	{
		// Clears old points so a reused trail doesn't draw a line from its last position.
		trail.Clear();
		trail.enabled = true;	
	}

	public void Fadeout()
	{
		// Unity cannot start a coroutine on an inactive object, so inactive trails are skipped.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		StartCoroutine(FadeOutRoutine());
	}

	private IEnumerator FadeOutRoutine()
	{
		yield return new WaitForSeconds(3);
		iTween.Stop(gameObject);
		
		// Only this tween has oncomplete, and both last 0.5 s, so deactivation comes when both
		// ends reach 0.
		iTween.ValueTo(gameObject, new Hashtable()
		{
			{"from", trail.startColor.a},
			{"to", 0f},
			{"time", 0.5f},
			{"easetype", iTween.EaseType.easeOutSine},
			{"onupdate", "OnStartOpacityChange"},
			{"oncomplete", "OnOpacityCompleted"}
		});

		iTween.ValueTo(gameObject, new Hashtable()
		{
			{"from", trail.endColor.a},
			{"to", 0f},
			{"time", 0.5f},
			{"easetype", iTween.EaseType.easeOutSine},
			{"onupdate", "OnEndOpacityChange"}
		});

		yield return null;
	}

	#endregion

	#region Callbacks
	private void OnStartOpacityChange(float value)
	{
		trail.startColor = new Color(trail.startColor.r, trail.startColor.g, trail.startColor.b, value);
	}

	private void OnEndOpacityChange(float value)
	{
		trail.endColor = new Color(trail.endColor.r, trail.endColor.g, trail.endColor.b, value);
	}

	private void OnOpacityCompleted()
	{
		Deactivate();	
	}
	#endregion

	public void ChangeSortingLayer(string sortingLayer)
	{
		trailRenderer.GetComponent<Renderer>().sortingLayerName = sortingLayer;
	}
}
