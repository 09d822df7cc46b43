/*
 * Pooled ruby. When a car touches it, it plays a light haptic and the Collect animation, shows and
 * reports the gain to missions, and adds it to currency. Fever mode raises every amount from 1 to
 * 2.
 */
using GarnoNo;
using GarnoNo.Haptic;
using TMPro;
using UnityEngine;

public class RubyItem : PoolableObject
{
	[SerializeField] private TextMeshPro collectedAmount;

	private void Awake()
	{
	}

	public override void Init()
	{
		// Clears a Collect trigger left over from earlier use before the ruby is reused.
		animator.ResetTrigger("Collect");
	}

	public override void CleanUp()
	{
	}

	public void RubyCollected()
	{
		collectedAmount.text = GameManager.Instance.IsFeverMode ? "+2" : "+1";

		animator.SetTrigger("Collect");

		MissionsManager.Instance.EventReport(MissionsType.RubiesCollected,
			GameManager.Instance.IsFeverMode ? 2 : 1);

		SoundManager.PlaySound(AudioTypes.RubyCollect);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Car"))
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
			RubyCollected();

			GameManager.Instance.IncreaseCurrency(GameManager.Instance.IsFeverMode ? 2 : 1);
		}
	}
}
