/*
 * Runs a five-day daily reward cycle whose progress (last claimed day, car claims and last claim
 * time) lives in PlayerPrefs. Start opens the popup on a qualifying launch when nothing has been
 * claimed yet or the configured wait has passed since the last claim. ShowDailyRewards builds the
 * popup, keeps its buttons and sets each button's state from ClaimedDay and the elapsed time.
 * DailyRewardButtonPressed then reads those same buttons, advances ClaimedDay, stamps the time and
 * pays rubies through the currency panel, so the buttons list must be filled by ShowDailyRewards
 * before a press is handled.
 */
using System;
using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;

public enum DailyRewardState
{
	Waiting,
	Ready,
	Claimed
}

public class DailyRewardsManager : MonoSingleton<DailyRewardsManager>
{
	private bool isTimestampLoaded;
	private DateTime timestamp;

	private bool isClaimedDayLoaded;
	private int claimedDay;

	private bool isClaimedCarsLoaded;
	private int claimedCars;

	/// <summary>
	/// Stored as the string form of DateTime.ToFileTimeUtc.
	/// </summary>
	private static readonly string TimestampKey = "DailyRewardTimestamp"; // UTC time;
	private static readonly string ClaimedDayKey = "ClaimedDay";
	private static readonly string ClaimedCarsKey = "ClaimedCars";

	[SerializeField]
	private List<int> DailyRewards;

	[SerializeField]
	private ulong DailyRewardsTimerSeconds;

	public List<Sprite> DailyCarImages;

	[SerializeField]
	private DailyRewardsPopup popupTemplate;

	private List<DailyRewardButton> buttons = null;

	public bool IsTesting;
	public bool IsDailyRewardOverride;

	public DateTime Timestamp
	{
		get
		{
			if (!isTimestampLoaded)
			{
				// With no saved value the default is the current time, so elapsedSeconds starts
				// near zero until a claim is stamped.
				var result = PlayerPrefs.GetString(TimestampKey, DateTime.UtcNow.ToFileTimeUtc().ToString());
				long timestampInLong = Convert.ToInt64(result);
				isTimestampLoaded = true;
				timestamp = DateTime.FromFileTimeUtc(timestampInLong);
			}
			return timestamp;
		}

		set
		{
			PlayerPrefs.SetString(TimestampKey, value.ToFileTimeUtc().ToString());
			timestamp = value;
		}
	}

	/// <summary>
	/// Days of the current cycle already claimed, from 0 to 4; it goes back to 0 once day five is
	/// taken.
	/// </summary>
	int ClaimedDay
	{
		get
		{
			if(!isClaimedDayLoaded)
			{
				claimedDay = PlayerPrefs.GetInt(ClaimedDayKey, 0);
			}
			return claimedDay;
		}

		set
		{
			claimedDay = value;
			PlayerPrefs.SetInt(ClaimedDayKey, value);
		}
	}

	public int ClaimedCars
	{
		get
		{
			if (!isClaimedCarsLoaded)
			{
				claimedCars = PlayerPrefs.GetInt(ClaimedCarsKey, 0);
			}
			return claimedCars;
		}

		set
		{
			claimedCars = value;
			PlayerPrefs.SetInt(ClaimedCarsKey, value);
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		// Only a launch where InitialGameCount is 3 or the initial load flag is set can open the
		// popup, and the flag is cleared afterwards so it no longer counts as an initial load.
		if (CarUserDataManager.Instance.InitialGameCount == 3 || CarLoadingManager.Instance.IsInitialLoad)
		{
			if (IsTesting)
			{
				// Testing zeroes the wait, so any elapsed time counts as ready.
				DailyRewardsTimerSeconds = 0;
			}
            if (!CarUserDataManager.Instance.IsNewUser || CarUserDataManager.Instance.InitialGameCount == 3)
            {
                // No claimed day and no claimed cars is treated as a fresh start and shows the
                // popup without waiting for the timer.
                if ((ClaimedDay == 0 && ClaimedCars == 0) || elapsedSeconds >= DailyRewardsTimerSeconds )
                {
                    ShowDailyRewards();
                }
            }
            CarLoadingManager.Instance.IsInitialLoad = false;
        }
	}

	void Update()
	{

	}

    public void DailyRewardButtonPressed()
	{
		int day = ClaimedDay + 1;
		int rubyDrop = 0;

        // Read before the switch changes ClaimedDay, so it is the button of the day being claimed;
        // ClaimedDay 2 picks buttons[2] for day 3.
        Transform rubyPos = buttons[ClaimedDay].RubyPos;

		switch(day)
		{
			case 1:
				rubyDrop = DailyRewards[0];
				ClaimedDay = 1;
				break;
			case 2:
				rubyDrop = DailyRewards[1];
				ClaimedDay = 2;
				break;
			case 3:
				rubyDrop = DailyRewards[2];
				ClaimedDay = 3;
				break;
			case 4:
				rubyDrop = DailyRewards[3];
				ClaimedDay = 4;
				break;
			case 5:
				// Day five pays no rubies while ClaimedCars is below 2 and counts a car instead:
				// the first two cycles raise it 0 to 1 and 1 to 2, and from the third cycle on it
				// pays DailyRewards[4].
				if (ClaimedCars < 2)
				{
					ClaimedCars++;
				}
				else
				{
					rubyDrop = DailyRewards[4];
				}
				// Day five always restarts the cycle at ClaimedDay 0.
				ClaimedDay = 0;
				break;
			default:
				break;
		}

		// Every press restarts the wait, the day-five press included.
		SetTimestamp();

		// Car days leave rubyDrop at 0, so no animation runs for them.
		if(rubyDrop > 0 && GameManager.Instance.CurrencyPanel != null)
		{
			GameManager.Instance.CurrencyPanel.AddValueWithAnimation(rubyPos, rubyDrop, false);
		}
	}

	public void SetTimestamp()
	{
		Timestamp = DateTime.UtcNow;
	}

	public void ShowDailyRewards()
	{
		DailyRewardsPopup newPopup = Instantiate(popupTemplate);
		PopupManager.Instance.Show (newPopup, 0);

			newPopup.Initialize (ClaimedDay);
			buttons = newPopup.GetButtons();
			HandleButtons();

		return;
	}

	/// <summary>
	/// Chooses the layout from ClaimedDay: days before it show Claimed, that day is Ready only once
	/// the wait has passed, and later days show Waiting.
	/// </summary>
	void HandleButtons()
	{
		switch(ClaimedDay)
		{
			case 0:
				HandleDay1();
				break;
			case 1:
				HandleDay2();
				break;
			case 2:
				HandleDay3();
				break;
			case 3:
				HandleDay4();
				break;
			case 4:
				HandleDay5();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Seconds since the last claim, truncated to whole seconds; a saved time later than now gives
	/// 0 rather than a negative span.
	/// </summary>
	private ulong elapsedSeconds
	{
		get
		{
			var lastClaimTimestamp = Timestamp; // last claim time
			var currentTimestamp = DateTime.UtcNow; // current time
			var elapsed = currentTimestamp.Subtract(lastClaimTimestamp); // subtract
			double elapsedSeconds = elapsed.TotalSeconds;
			ulong totalSeconds = elapsedSeconds > 0 ? (ulong)elapsedSeconds : 0;
			return totalSeconds;
		}
	}

	void HandleDay1()
	{
		DailyRewardButton button1 = buttons[0];
		DailyRewardButton button2 = buttons[1];
		DailyRewardButton button3 = buttons[2];
		DailyRewardButton button4 = buttons[3];
		DailyRewardButton button5 = buttons[4];

		// With ClaimedCars at 0 the first day is Ready without waiting, which matches the
		// fresh-start rule in Start.
		if (ClaimedCars == 0)
		{
			button1.Initialize(DailyRewards[0], DailyRewardState.Ready, 2);
        }
		else 
		{
			if (elapsedSeconds >= DailyRewardsTimerSeconds)
			{
				button1.Initialize(DailyRewards[0], DailyRewardState.Ready, 2);
			}
			else
			{
				button1.Initialize(DailyRewards[0], DailyRewardState.Waiting, 2);
			}
		}

		button2.Initialize(DailyRewards[1], DailyRewardState.Waiting, 2);
		button3.Initialize(DailyRewards[2], DailyRewardState.Waiting, 2);
		button4.Initialize(DailyRewards[3], DailyRewardState.Waiting, 2);
		// Day five's button gets ClaimedCars as its third argument, where the other days get 2.
		button5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}

	void HandleDay2()
	{
		DailyRewardButton button1 = buttons[0];
		DailyRewardButton button2 = buttons[1];
		DailyRewardButton button3 = buttons[2];
		DailyRewardButton button4 = buttons[3];
		DailyRewardButton button5 = buttons[4];

		button1.Initialize(DailyRewards[0], DailyRewardState.Claimed, 2);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			button2.Initialize(DailyRewards[1], DailyRewardState.Ready, 2);
		}
		else
		{
			button2.Initialize(DailyRewards[1], DailyRewardState.Waiting, 2);
		}
		button3.Initialize(DailyRewards[2], DailyRewardState.Waiting, 2);
		button4.Initialize(DailyRewards[3], DailyRewardState.Waiting, 2);
		button5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}
	void HandleDay3()
	{
		DailyRewardButton button1 = buttons[0];
		DailyRewardButton button2 = buttons[1];
		DailyRewardButton button3 = buttons[2];
		DailyRewardButton button4 = buttons[3];
		DailyRewardButton button5 = buttons[4];

		button1.Initialize(DailyRewards[0], DailyRewardState.Claimed, 2);
		button2.Initialize(DailyRewards[1], DailyRewardState.Claimed, 2);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			button3.Initialize(DailyRewards[2], DailyRewardState.Ready, 2);
		}
		else
		{
			button3.Initialize(DailyRewards[2], DailyRewardState.Waiting, 2);
		}
		button4.Initialize(DailyRewards[3], DailyRewardState.Waiting, 2);
		button5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}

	void HandleDay4()
	{
		DailyRewardButton button1 = buttons[0];
		DailyRewardButton button2 = buttons[1];
		DailyRewardButton button3 = buttons[2];
		DailyRewardButton button4 = buttons[3];
		DailyRewardButton button5 = buttons[4];

		button1.Initialize(DailyRewards[0], DailyRewardState.Claimed, 2);
		button2.Initialize(DailyRewards[1], DailyRewardState.Claimed, 2);
		button3.Initialize(DailyRewards[2], DailyRewardState.Claimed, 2);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			button4.Initialize(DailyRewards[3], DailyRewardState.Ready, 2);
		}
		else
		{
			button4.Initialize(DailyRewards[3], DailyRewardState.Waiting, 2);
		}

		button5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}

	void HandleDay5()
	{
		DailyRewardButton button1 = buttons[0];
		DailyRewardButton button2 = buttons[1];
		DailyRewardButton button3 = buttons[2];
		DailyRewardButton button4 = buttons[3];
		DailyRewardButton button5 = buttons[4];

		button1.Initialize(DailyRewards[0], DailyRewardState.Claimed, 2);
		button2.Initialize(DailyRewards[1], DailyRewardState.Claimed, 2);
		button3.Initialize(DailyRewards[2], DailyRewardState.Claimed, 2);
		button4.Initialize(DailyRewards[3], DailyRewardState.Claimed, 2);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			button5.Initialize(DailyRewards[4], DailyRewardState.Ready, ClaimedCars);
		}
		else
		{
			button5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
		}
	}
}
