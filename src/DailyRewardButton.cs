/*
 * Shows one day's tile in the daily rewards view: it writes the amount, passes the reward state to
 * the animator, and, when a car group is assigned, chooses between a car picture and the amount
 * based on how many cars are claimed.
 */
using UnityEngine;
using GarnoNo;
using TMPro;
using UnityEngine.UI;

public class DailyRewardButton : RGMonoBehaviour
{
	[SerializeField] private TextMeshProUGUI amountText;
	[SerializeField] private int rewardDay;
	[SerializeField] private GameObject amountGroup;
	[SerializeField] private GameObject carGroup;
	[SerializeField] private Image carImage;
	[SerializeField] private Image carShadow;
	[SerializeField] private Image rubyIcon;

	public Transform RubyPos => rubyIcon.transform;

	public void Initialize(int amount, DailyRewardState state,int claimedCars = 2)
	{
		amountText.text = $"+{amount.ToString()}";
		// The enum is cast to int for the "State" parameter, and the trigger then tells the
		// animator to act on the new value.
		animator.SetInteger("State",(int)state);
		animator.SetTrigger("OnStateChange");

		if (carGroup != null)
		{
			// A claimedCars of 0 or 1 selects DailyCarImages[0] or [1] for both the image and its
			// shadow, and 2 (the default) shows the amount instead. Any other value leaves both
			// groups as they were.
			switch (claimedCars)
			{
				case 0:
					
					amountGroup.SetActive(false);
					carGroup.SetActive(true);
					carShadow.sprite = carImage.sprite = DailyRewardsManager.Instance.DailyCarImages[0];
					break;
				case 1:
					
					amountGroup.SetActive(false);
					carGroup.SetActive(true);
					carShadow.sprite = carImage.sprite = DailyRewardsManager.Instance.DailyCarImages[1];
					break;
				case 2:
					
					amountGroup.SetActive(true);
					carGroup.SetActive(false);
					break;
			}
		}
	}
}
