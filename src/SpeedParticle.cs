/*
 * Fades a particle system's emission rate in and out with iTween. StartEmitting aligns the effect
 * to a road's z rotation and ramps the rate up to 30 per second; StopEmitting ramps it down to 0.
 * Both stop any running tween first, and both start from the current rate.
 */
using System.Collections;
using UnityEngine;
using GarnoNo;

public class SpeedParticle : RGMonoBehaviour 
{
	#region Public Functions
	public void StartEmitting(Transform lastRoadTransform)
	{
		// With no road there is nothing to align to, so emission is not started.
		if (lastRoadTransform == null)
		{
			return;
		}

		transform.rotation = Quaternion.Euler(0, 0, lastRoadTransform.localRotation.eulerAngles.z);
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		
		// Stops a running ramp, such as one from StopEmitting, so the two tweens don't overwrite
		// the rate in turn.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, new Hashtable
			{
				{"from", emission.rateOverTime.constant} ,
				{"to", 30f}, 
				{"time", 0.5f},
				{"easetype",  iTween.EaseType.easeInSine},
				{"onUpdate", "OnEmittionUpdate"}
			});
	}

	public void StopEmitting()
	{
		iTween.Stop(gameObject);
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		iTween.ValueTo(gameObject, new Hashtable
			{
				{"from", emission.rateOverTime.constant}, 
				{"to", 0f}, 
				{"time", 1.5f},
				{"easetype",  iTween.EaseType.easeInSine},
				{"onUpdate", "OnEmittionUpdate"}
			});
	}
	#endregion

	#region Callbacks
	private void OnEmittionUpdate(float value)
	{
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		// The emission module writes through to the particle system, so setting the rate here
		// takes effect.
		emission.rateOverTime = new ParticleSystem.MinMaxCurve(value);
	}
	#endregion
}
