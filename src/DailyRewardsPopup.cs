/*
 * Runs the daily rewards popup. Initialize stores the claimed day and scales in the day buttons
 * one after another, followed by the claim button. OK starts ClaimRoutine. On day 4, while fewer
 * than two cars are claimed, it swaps to a car-unlocked panel animated by CarClaimRoutine.
 * Otherwise it closes straight away. DailyRewardsManager provides the claimed car count and car
 * sprites, and it is told about the claim on both paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine.UI;

public class DailyRewardsPopup : PopupBase
{
	
	[SerializeField] private List<DailyRewardButton> buttons;
	[SerializeField] private Button claimButton;
	[SerializeField] private GameObject rewardPanel;
	[SerializeField] private GameObject carUnlockedPanel;
	[SerializeField] private GameObject carGroup;
	[SerializeField] private GameObject carUnlockedText;
	[SerializeField] private Image CarClaimImage;
	[SerializeField] private Image CarClaimShadow;
	public int claimedDay;
	
	public void Initialize(int claimedDay)
	{
		SoundManager.PlaySound(AudioTypes.Popup);
		// Pop-in delays grow by 0.1s from 0.5s. With three buttons they start at 0.5, 0.6 and 0.7,
		// start is then 0.8, and the extra two steps make the claim button wait 1.0s.
		float delayStep = 0.1f;
		float start = 0.5f;
		
		claimButton.transform.localScale = Vector3.zero;
		claimButton.interactable = true;
		
		foreach (var button in buttons)
		{
			// Stopping running tweens first lets Initialize run again while an earlier pop-in is
			// still playing, so two tweens never fight over the same scale.
			iTween.Stop(button.gameObject);
			button.transform.localScale = Vector3.zero;

			iTween.ScaleTo(button.gameObject,
				iTween.Hash("scale",Vector3.one,"time",0.25f,"delay",start,"easetype",iTween.EaseType.easeOutBack));
			start += delayStep;
		}

		start += delayStep * 2;
		
		iTween.ScaleTo(claimButton.gameObject,
			iTween.Hash("scale",Vector3.one,"time",0.25f,"delay",start,"easetype",iTween.EaseType.easeOutBack));
		
		this.claimedDay = claimedDay;
	}

	private void OnClaimButtonValueUpdate(float val)
	{
		// Maps val 0..1 to an HSV value of 1..0.5, so val 0.5 gives 0.75 and the button graphic is
		// drawn darker.
		float hsvVal = Mathf.Lerp(1,0.5f,val);
		var currentColor = new ColorHSV(claimButton.targetGraphic.color);
		currentColor.v = hsvVal;
		claimButton.targetGraphic.color = currentColor;
	}

	public List<DailyRewardButton> GetButtons()
	{
		return buttons;
	}

	public void OKButtonPressed()
	{
		SoundManager.PlaySound(AudioTypes.DailyClaim);
		StartCoroutine(ClaimRoutine());
		
	}

	private IEnumerator ClaimRoutine()
	{
		int claimedCars = DailyRewardsManager.Instance.ClaimedCars;
		// ClaimedCars is read before DailyRewardButtonPressed runs, so a count of 0 shows the
		// first car sprite and 1 shows the second.
		if (claimedDay == 4 && claimedCars < 2)
		{
			if (claimedCars == 0)
			{
				CarClaimShadow.sprite = CarClaimImage.sprite = DailyRewardsManager.Instance.DailyCarImages[0];
			}
			else
			{
				CarClaimShadow.sprite = CarClaimImage.sprite = DailyRewardsManager.Instance.DailyCarImages[1];
			}

			StartCoroutine(CarClaimRoutine());
		}
		else
		{
			claimButton.interactable = false;
		
			Close(0);
		}
		// Runs on both paths. On the car path the routine has only been started, so this call
		// happens before the unlock animation plays.
		DailyRewardsManager.Instance.DailyRewardButtonPressed();
		
		yield return null;
	}

	private IEnumerator CarClaimRoutine()
	{
		rewardPanel.SetActive(false);

		carUnlockedPanel.SetActive(true);
		
		carGroup.transform.localScale = carUnlockedText.transform.localScale = Vector3.zero;
		
		iTween.ScaleTo(carGroup,iTween.Hash("scale",Vector3.one * 1.5f,"time",2f,"easetype",iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(carUnlockedText,iTween.Hash("scale",Vector3.one,"time",0.5f,"easetype",iTween.EaseType.easeOutBack));
		
		// Timeline: the car grows to 1.5x over 2s while the text pops in over 0.5s, and the sound
		// plays at 0.5s. Both shrink from 2.5s, and Close is delayed by the 0.5s shrink time.
		yield return new WaitForSeconds(0.5f);
		SoundManager.PlaySound(AudioTypes.DailyCarUnlock);
		
		yield return new WaitForSeconds(2);
		iTween.ScaleTo(carGroup,iTween.Hash("scale",Vector3.zero,"time",0.5f,"easetype",iTween.EaseType.easeInBack));
		iTween.ScaleTo(carUnlockedText,iTween.Hash("scale",Vector3.zero,"time",0.5f,"easetype",iTween.EaseType.easeInBack));

		Close(0.5f);
	}
}
