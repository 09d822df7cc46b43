/*
 * Drives one car tile in the market. Setup stores the CarSetup, redraws the tile's controls and
 * starts an endless bobbing coroutine. UpdateButton hides every action control and then shows the
 * single one that fits the car's unlock state and unlock type, or the selected icon. Each unlock
 * path (buying with currency, a video count, a social link) ends in UnlockItem, which marks the
 * car unlocked and selects it, and selecting makes the owning MarketHandler refresh every tile and
 * scroll. Rewarded-video handlers are attached by AddEventsHandler and detached on failure, on
 * close or when the tile is disabled.
 */
using GarnoNo;
using GarnoNo.Haptic;
using GarnoNo.Popup;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum MarketItemState
{
    Locked,
    Unlocked,
    Selected
}

public class MarketCarItem : RGMonoBehaviour
{
    [SerializeField] private Sprite belvotecInstagram;
    [SerializeField] private Sprite rubyInstagram;
    [SerializeField] private Image carImage;
    [SerializeField] private Image carShadow;
    [SerializeField] private Image instagramButtonBg;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private TextMeshProUGUI videoText;
    [SerializeField] private GameObject instagramButton;
    [SerializeField] private GameObject videoButton;
    [SerializeField] private GameObject dailyButton;
    [SerializeField] private GameObject selectButton;
    [SerializeField] private GameObject selectedIcon;
    [SerializeField] private MarketBuyButton buyButton;

    /// <summary>
    /// MarketHandler.InitializeUI assigns RubyBonus, Index and Handler. Handler is dereferenced in
    /// SelectButtonPressed and BuyButtonPressed, so it must be set before either runs.
    /// </summary>
    [HideInInspector] public RubyBonusButton RubyBonus;
    public int Index;
    /// <summary>
    /// Invoked by OnTap with this tile's Index; it may stay null, and OnTap checks for that.
    /// </summary>
    public UnityAction<int> OnTapEvent;

    [HideInInspector] public CarSetup itemDetail;

    [HideInInspector] public MarketHandler Handler;

    /// <summary>
    /// Lets RemoveEvents unsubscribe only after AddEventsHandler has run, so repeated removal calls
    /// from OnDisable and the video callbacks do nothing.
    /// </summary>
    private bool isEventsAdded;

    /// <summary>
    /// phasing sets where in the bobbing cycle this tile starts, so neighbouring tiles move out of
    /// step.
    /// </summary>
    public void Setup(CarSetup setup, float phasing)
    {
        itemDetail = setup;
        UpdateButton();
        StartCoroutine(HandleAnimation(phasing));
    }

    /// <summary>
    /// Used by the market's random unlock: only locked cars whose unlock type is buying with rubies
    /// qualify.
    /// </summary>
    public bool IsEligibleForRandom
    {
        get { return itemDetail.UnlockType == CarUnlockType.WithRubies && !itemDetail.IsUnlocked; }
    }

    public void UpdateButton()
    {
        carImage.sprite = itemDetail.Image;
        carShadow.sprite = itemDetail.Image;
        // Every control is hidden first, so a tile that changes state keeps no button from its
        // previous state.
        instagramButton.SetActive(false);
        videoButton.SetActive(false);
        dailyButton.SetActive(false);
        buyButton.gameObject.SetActive(false);
        selectButton.SetActive(false);
        selectedIcon.SetActive(false);

        if (itemDetail.IsUnlocked)
        {
            carImage.color = Color.white;
            if (CarUserDataManager.Instance.SelectedCarId == itemDetail.Id)
            {
                selectedIcon.SetActive(true);
            }
            else
            {
                selectButton.SetActive(true);
            }
        }
        else
        {
            carImage.color = Color.black;
            switch (itemDetail.UnlockType)
            {
                case CarUnlockType.VideoWatch:
                    videoButton.SetActive(true);
                    // Shows the videos still needed. For example, ValueToUnlock 3 and
                    // AccumulatedValue 1 display "x 2".
                    videoText.text = string.Format("x {0}", (itemDetail.ValueToUnlock - itemDetail.AccumulatedValue));
                    break;
                case CarUnlockType.WithRubies:
                    buyButton.gameObject.SetActive(true);
                    var canAfford = GameManager.Instance.CanAfford(itemDetail.ValueToUnlock);
                    buyButton.SetAffordState(canAfford);
                    priceText.text = string.Format("x {0}", itemDetail.ValueToUnlock);
                    break;
                case CarUnlockType.DailyReward:
                    // The car is drawn in colour when at most one more daily claim is needed. With
                    // ValueToUnlock 5, ClaimedCars 4 leaves 1 and turns it white, while
                    // ClaimedCars 3 leaves 2 and keeps it black.
                    if (itemDetail.ValueToUnlock - DailyRewardsManager.Instance.ClaimedCars > 1)
                    {
                        carImage.color = Color.black;
                    }
                    else
                    {
                        carImage.color = Color.white;
                    }
                    dailyButton.SetActive(true);
                    break;
                case CarUnlockType.LikeSocial:
                    // The car's Key decides which background sprite the social button uses.
                    if (itemDetail.Key == "CarInstagramRuby")
                    {
                        instagramButtonBg.sprite = rubyInstagram;
                    }
                    else
                    {
                        instagramButtonBg.sprite = belvotecInstagram;
                    }
                    instagramButton.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    public void OnTap()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

        if (OnTapEvent != null)
        {
            OnTapEvent(Index);
        }
    }

    public void ChangeState(MarketItemState state)
    {

    }

    public IEnumerator HandleAnimation(float phasing = 0f)
    {
        // Repeat wraps the phase into [0, 1), so a phase of 1.2 starts the cycle at 0.2.
        phasing = Mathf.Repeat(phasing, 1f);
        float animationTime = GameManager.Instance.GameSettings.CarMarketAnimationTime;
        float timer = Mathf.Lerp(0f, animationTime, phasing);
        AnimationCurve curve = GameManager.Instance.GameSettings.CarMarketAnimation;
        RectTransform rt = carImage.GetComponent<RectTransform>();
        // Both end points are taken once, from the image's position when the coroutine starts. The
        // bob rises MaxCarAnimationHeight above that spot.
        Vector2 maxAnimPos = rt.anchoredPosition + (Vector2.up * GameManager.Instance.GameSettings.MaxCarAnimationHeight);
        Vector2 minAnimPos = rt.anchoredPosition;

        while (true)
        {
            timer += TimeManager.DeltaTime;
            // The timer keeps advancing and wrapping into [0, animationTime) even while the car
            // stays still, so it bobs in phase as soon as it unlocks.
            timer = Mathf.Repeat(timer, animationTime);
            // Locked cars do not move. Daily-reward cars use the same "more than one claim left"
            // rule that UpdateButton uses for their colour.
            if ((itemDetail.UnlockType != CarUnlockType.DailyReward && !itemDetail.IsUnlocked) ||
                (itemDetail.UnlockType == CarUnlockType.DailyReward && itemDetail.ValueToUnlock - DailyRewardsManager.Instance.ClaimedCars > 1))
            {
                yield return null;
                continue;
            }

            // The normalised time is fed to the curve, and the curve's output chooses a point
            // between the lower and upper positions.
            float tCurve = timer / animationTime;
            float tPos = curve.Evaluate(tCurve);
            rt.anchoredPosition = Vector2.Lerp(minAnimPos, maxAnimPos, tPos);
            yield return null;
        }
    }

    /// <summary>
    /// The order matters: the new selected id must be stored before Handler.UpdateUI redraws every
    /// tile, so the old selection shows its select button again.
    /// </summary>
    public void SelectButtonPressed()
    {
        CarUserDataManager.Instance.SelectedCarId = itemDetail.Id;
        Handler.UpdateUI();
        Handler.ScrollToSelected();
        GameManager.Instance.UpdateSelectedCar();
        selectedIcon.GetComponent<Animator>().SetTrigger("Selected");
    }

    public void InstagramButtonPressed()
    {
        if (itemDetail.Key == "CarInstagramRuby")
        {
            Application.OpenURL("instagram://user?username=samplestudio");
        }
        else
        {
            Application.OpenURL("instagram://user?username=sampledeveloper");
        }
        // The unlock runs 0.2 seconds later through Invoke by method name, so renaming UnlockItem
        // would silently stop this path.
        Invoke("UnlockItem", 0.2f);
    }

    public void VideoButtonPressed()
    {
        // The native call runs only when a carrier or local network is reachable. Otherwise a
        // native message is shown and nothing is counted.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            using (AndroidJavaClass c = new AndroidJavaClass("com.establish.striving.Kkoma"))
            {
                c.CallStatic("oVideo", "VideoCountUnlockCar");
            }
            // The reward handler is called directly here, so each press on a connected device adds
            // one to the video count.
            OnRewardedVideoReceivedRewardEvent("", "", 0);
        }
        else
        {
            using (AndroidJavaClass c = new AndroidJavaClass("com.establish.striving.Kkoma"))
            {
                c.CallStatic("oPushMessage", "No Internet!");
            }
        }
    }

    public void AddEventsHandler()
    {
        isEventsAdded = true;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
    }

    public void RemoveEvents()
    {
        if (!isEventsAdded)
        {
            return;
        }
        isEventsAdded = false;
        MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
    }

    private void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
    {
        // Detaching after a failure keeps later video rewards from being credited to this tile.
        RemoveEvents();
    }

    private void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
    {
        // Each reward adds one to the video count. Reaching ValueToUnlock unlocks and selects the
        // car; below that, the tile only redraws its remaining count.
        itemDetail.AccumulatedValue++;
        if (itemDetail.AccumulatedValue >= itemDetail.ValueToUnlock)
        {
            UnlockItem();
        }
        else
        {
            UpdateButton();
        }
    }

    private void OnRewardedVideoClosedEvent(string adUnitId)
    {
        RemoveEvents();
    }

    public void BuyButtonPressed()
    {
        // The currency is spent only when the car is affordable. Otherwise, and only if RubyBonus
        // is set, an error sound plays and the bonus button shakes.
        if (GameManager.Instance.CanAfford(itemDetail.ValueToUnlock) && GameManager.Instance.SpendCurrency(itemDetail.ValueToUnlock))
        {
            UnlockItem();
            Handler.ScrollToSelected();
        }
        else if (RubyBonus != null)
        {
            SoundManager.PlaySound(AudioTypes.Error);
            RubyBonus.Shake();
        }
    }

    /// <summary>
    /// Unlocking always selects the car as well, which refreshes the whole market through Handler.
    /// </summary>
    public void UnlockItem()
    {
        itemDetail.IsUnlocked = true;
        SoundManager.PlaySound(AudioTypes.UnlockCar);
        SelectButtonPressed();
    }

    /// <summary>
    /// Detaches the video handlers whenever the tile is disabled, for example when the market
    /// closes.
    /// </summary>
    public void OnDisable()
    {
        RemoveEvents();
    }
}
