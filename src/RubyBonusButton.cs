/*
 * Bonus-ruby button. When online it calls a static Android Java method and then pays the
 * configured ruby bonus at once through the video-closed handler. Payment needs isRewarded, which
 * the tap or the MoPubManager reward event sets, and the closed handler clears it before paying so
 * each close pays once. isEventsAdded makes adding or removing the subscriptions twice harmless,
 * and they are dropped on a play failure or when the object is disabled.
 */
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class RubyBonusButton : RGMonoBehaviour
{
	[SerializeField] private TextMeshProUGUI bonusAmountText;
	public UnityAction OnRewardCollected;

	private bool isRewarded;
	private bool isEventsAdded;

	private void Start()
	{
		bonusAmountText.text = GameManager.Instance.GameSettings.BonusRubyButtonIncrease.ToString();
	}

	public void OnTap()
	{
        // Only mobile-data or LAN reachability counts as online; otherwise a message goes to the
        // same Java class.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            var con = new AndroidJavaClass("com.establish.striving.Kkoma");
            con.CallStatic("oVideo", "RubyBonus");
            isRewarded = true;
            // The empty ad unit id is unused by the handler.
            OnRewardedVideoClosedEvent("");

            return;
        }

        var conB = new AndroidJavaClass("com.establish.striving.Kkoma");
        conB.CallStatic("oPushMessage", "No Internet!");
    }

	public void RubyBonusScaleOut()
	{
		// Its completion deactivates the object, which also unsubscribes the ad events through
		// OnDisable.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.zero,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeInBack,
			"oncomplete", "OnHideAnimationComplete"));
	}

	public void RubyBonusScaleIn()
	{
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.one * 1f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutBack));
	}

	private void OnHideAnimationComplete()
	{
		gameObject.SetActive(false);
	}

	public void AddEventsHandler()
	{
		if (isEventsAdded)
		{
			return;
		}

		isEventsAdded = true;

		MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
		MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
		MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
	}

	public void Shake()
	{
		if (gameObject.activeInHierarchy)
		{
			iTween.ShakeRotation(gameObject, iTween.Hash(
					"z", 10f,
					"time", 0.3f,
					"easetype", iTween.EaseType.linear
				)
			);
		}
	}

	public void RemoveEvents()
	{
		if (!isEventsAdded)
		{
			return;
		}

		isEventsAdded = false;

		try
		{
			MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
			MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
			MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
		}
		catch
		{
			//ignored
		}
	}

	private void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
	{
		RemoveEvents();
	}

	private void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
	{
		isRewarded = true;
	}


	private void OnRewardedVideoClosedEvent(string adUnitId)
	{
		if (isRewarded)
		{
			isRewarded = false;

			if (GameManager.Instance.CurrencyPanel != null)
			{
				GameManager.Instance.CurrencyPanel.AddValueWithAnimation(transform,
					GameManager.Instance.GameSettings.BonusRubyButtonIncrease, true);
			}

			SoundManager.PlaySound(AudioTypes.RubyBonus);
			if (OnRewardCollected != null)
			{
				OnRewardCollected.Invoke();
			}
		}
	}

	private void OnDisable()
	{
		RemoveEvents();
	}
}
