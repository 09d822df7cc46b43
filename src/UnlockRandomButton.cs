/*
 * Shows whether the player can afford a random unlock: affordable makes the background opaque and
 * pulses the scale; not affordable stops the pulse, resets scale to one and dims the background to
 * 40% alpha. SetAffordState only reacts to a change, except that the first call always applies.
 */
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;

public class UnlockRandomButton: MonoBehaviour
{
	private bool canAffordToBuy;
	private bool hasSetInitialState;

	[SerializeField]
	private Image buttonBackground;

	#region Start
	void Start()
	{
		// Clears the flag, so the next SetAffordState call applies even if the state looks the
		// same.
		hasSetInitialState = false;
	}
	#endregion
	
	private void HighlightButton()
	{
		if (buttonBackground != null)
		{
			buttonBackground.color = buttonBackground.color.ChangeAlpha(1.0f);
		}

		iTween.Stop(gameObject);

		Vector3 scale = transform.localScale;
		// The pulse is 7% above the current scale, which is one after a NotEnoughCurrencyState
		// call.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", scale * 1.07f, "time", 0.3f, "looptype", "pingpong", "easetype" , iTween.EaseType.easeInOutSine));
	}

	private void NotEnoughCurrencyState()
	{
		iTween.Stop(gameObject);

		// Scale is reset after stopping the tween, since a stopped pulse can leave the button
		// partly enlarged.
		transform.localScale = Vector3.one;

		if (buttonBackground != null)
		{
			buttonBackground.color = buttonBackground.color.ChangeAlpha(0.4f);
		}
	}

	public void SetAffordState(bool canAfford)
	{
		// An unchanged state is skipped so the running pulse isn't restarted on each call.
		if (canAffordToBuy == canAfford && hasSetInitialState)
		{
			return;
		}

		hasSetInitialState = true;
		canAffordToBuy = canAfford;

		if (canAffordToBuy)
		{
			HighlightButton();
		}
		else
		{
			NotEnoughCurrencyState();
		}
	}

	public bool CanAfford()
	{
		// Returns false until the first SetAffordState call.
		return canAffordToBuy;
	}
}
