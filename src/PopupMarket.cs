/*
 * Opens the market popup and keeps a ruby-bonus counter in PlayerPrefs, together with the UTC time
 * its current period started. Each value is loaded lazily on first read and written through on
 * every set. Init resets the counter once the configured reset period has passed since the stored
 * time. It then hooks reward collection, so each collection bumps the counter and refreshes the
 * market UI.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using GarnoNo;
using GarnoNo.Popup;

public class PopupMarket : PopupBase {

    static readonly string TimestampKey = "Timestamp";
    static readonly string TimesAwardedKey = "TimesAwarded";

    [SerializeField] private MarketHandler marketHandler;
    [SerializeField] private RubyBonusButton rubyBonusButton;

    private bool isTimestampLoaded = false;
    private DateTime _timestamp;
    private DateTime timestamp {
        get {
            if(!isTimestampLoaded) {
                // The time is stored as a file-time string. When no value is saved, it defaults to
                // now, so a first open sees zero elapsed time and keeps the count.
                string ticksString = PlayerPrefs.GetString(TimestampKey, DateTime.UtcNow.ToFileTimeUtc().ToString());
                long ticks = Convert.ToInt64(ticksString);

                this.isTimestampLoaded = true;
                this._timestamp = DateTime.FromFileTimeUtc(ticks);
            }
            return this._timestamp;
        }
        set {
            PlayerPrefs.SetString(TimestampKey, value.ToFileTimeUtc().ToString());
            this._timestamp = value;
        }
    }

    private bool isTimesAwardedLoaded = false;
    private int _timesAwarded;
    private int timesAwarded {
        get {
            if(!isTimesAwardedLoaded) {
                this.isTimesAwardedLoaded = true;
                this._timesAwarded = PlayerPrefs.GetInt(TimesAwardedKey, 0);
            }
            return this._timesAwarded;
        }
        set {
            this._timesAwarded = value;
            PlayerPrefs.SetInt(TimesAwardedKey, value);
        }
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Init() {
        SoundManager.PlaySound(AudioTypes.Popup);
		this.marketHandler.InitializeUI();

        HandleTimesAwarded();
        HandleRubyBonusButton();
        this.rubyBonusButton.OnRewardCollected += OnRubyCollected;
        this.rubyBonusButton.OnRewardCollected += this.marketHandler.UpdateUI;
	}

    void HandleRubyBonusButton() {
        this.rubyBonusButton.gameObject.SetActive(true);
    }

    void HandleTimesAwarded() {
        // Elapsed whole seconds since the stored period start; the cast drops the fraction.
        long timeDifference = (long) DateTime.UtcNow.Subtract(this.timestamp).TotalSeconds;
        if(timeDifference >= GameManager.Instance.GameSettings.MarketRewardButtonResetSeconds) {
            this.timestamp = DateTime.UtcNow;
            this.timesAwarded = 0;
        }
    }

    void OnRubyCollected() {
        // The first reward of a period restarts the clock, so the reset period counts from that
        // first collection.
        if(this.timesAwarded == 0)
            this.timestamp = DateTime.UtcNow;
        
        this.timesAwarded++;

        HandleRubyBonusButton();
    }

    public void CloseButtonPressed() {
		Close();
	}

}
