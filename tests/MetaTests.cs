using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The meta game through the real scenes: market, missions, daily rewards, settings, store and leaderboard; then their rules.
public class MetaTests
{
    static List<CarSetup> Cars => CarUserDataManager.Instance.carDetails.List;
    static int Balance => CarUserDataManager.Instance.Currency;

    static Button FindButton(string name) => Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);

    // What the game logs while `body` runs.
    internal static List<string> Capture(Action body)
    {
        List<string> lines = new List<string>();
        Action<string> log = Host.Log;
        // Swap the game's log sink for the list, and restore it in finally so a failing body does
        // not leave later tests writing into a dead list.
        Host.Log = lines.Add;
        try { body(); }
        finally { Host.Log = log; }
        return lines;
    }

    // The Currency panel's visible count, frame by frame.
    static List<int> ShownCurrency(float seconds)
    {
        TMP_Text text = Object.FindObjectsOfType<TMP_Text>().First(t => t.gameObject.name == "CurrencyText");
        List<int> shown = new List<int>();
        // Treats a second as 60 steps, so 2f gives 120 samples, one per frame.
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.Step();
            shown.Add(int.Parse(text.text));
        }
        return shown;
    }

    // The count rises over frames as the icons arrive, never jumps back, and ends exactly at the balance.
    static void AssertCountsUp(List<int> shown, int from)
    {
        // A value strictly between the start and the final balance shows the count animated rather
        // than jumped.
        Assert.Contains(shown, v => v > from && v < Balance);
        // Sorting leaves the list unchanged only if no sample is lower than the one before it.
        Assert.Equal(shown.OrderBy(v => v), shown);
        Assert.Equal(Balance, shown.Last());
    }

    /// <summary>
    /// A fresh file per test, so saved progress never leaks between tests or runs.
    /// </summary>
    static string TempPrefs() => Path.Combine(Path.GetTempPath(), "meta-" + Guid.NewGuid().ToString("N") + ".json");

    [Fact]
    public void BuyingARubiesCarUnlocksAndSelectsItAndItStaysBoughtAfterARestart()
    {
        string prefs = TempPrefs();
        try
        {
            // Booting on a named file is what lets the second Boot below read the same saved
            // state, as a restart would.
            Program.Boot(prefs);
            GameManager.Instance.IncreaseCurrency(300);
            Program.Execute("click MarketButton");
            Program.Execute("click BuyButton");
            Assert.True(Cars[1].IsUnlocked);
            Assert.Equal(Cars[1].Id, CarUserDataManager.Instance.SelectedCarId);
            Assert.Equal(300 - Cars[1].ValueToUnlock, Balance);
            Assert.Equal(Cars[1].Image, Object.FindObjectOfType<Car>().GetComponent<SpriteRenderer>().sprite);

            // The next rubies car costs more than is left: nothing is spent, bought or selected.
            Program.Execute("click BuyButton");
            Assert.False(Cars[2].IsUnlocked);
            Assert.Equal(300 - Cars[1].ValueToUnlock, Balance);
            Assert.Equal(Cars[1].Id, CarUserDataManager.Instance.SelectedCarId);
            Assert.Empty(Host.Errors);

            // Quit then boot on the same file is the restart the test name refers to.
            Program.Execute("quit");
            Program.Boot(prefs);
            Assert.True(Cars[1].IsUnlocked);
            Assert.False(Cars[2].IsUnlocked);
            Assert.Equal(Cars[1].Id, CarUserDataManager.Instance.SelectedCarId);
            Assert.Equal(300 - Cars[1].ValueToUnlock, Balance);
            // After the restart the sprite is checked by name against Key, since the scene and its
            // sprite objects are new.
            Assert.Equal(Cars[1].Key, Object.FindObjectOfType<Car>().GetComponent<SpriteRenderer>().sprite.name);
            Assert.Empty(Host.Errors);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void AClaimedMissionCountsTheCurrencyUpAndSkipsCostTheRisingPrice()
    {
        Program.Boot();
        GameManager.Instance.IncreaseCurrency(110);
        MissionsManager missions = MissionsManager.Instance;
        BaseMission first = missions.GetCurrentActiveMission();
        // One report per unit brings the first mission exactly to its Target.
        for (int i = 0; i < first.Target; i++) missions.EventReport(first.Type, 1);
        Program.Execute("click MissionsButton");
        // The popup settles the reached mission first: the next one is active with its skip button.
        Assert.Equal(1, missions.ActiveMission);
        Assert.NotNull(FindButton("SkipButton"));
        Program.Execute("click ClaimButton");
        Assert.True(first.IsClaimed);
        Assert.Equal(110 + first.Reward, Balance);
        AssertCountsUp(ShownCurrency(2f), 110);
        // A second claim on the same mission pays nothing.
        Program.Execute("click ClaimButton");
        Assert.Equal(110 + first.Reward, Balance);

        // BaseSkipPrice + skipped * IncrementalSkipPrice: 50 then 75 (130 -> 80 -> 5), then 100 is out of reach.
        GameSettings settings = GameManager.Instance.GameSettings;
        // Two passes: skipped 0 costs BaseSkipPrice, skipped 1 adds IncrementalSkipPrice once.
        for (int skipped = 0; skipped < 2; skipped++)
        {
            int before = Balance;
            Program.Execute("click SkipButton");
            Assert.Equal(before - settings.BaseSkipPrice - skipped * settings.IncrementalSkipPrice, Balance);
            Assert.Equal(skipped + 2, missions.ActiveMission);
        }
        // 5 rubies left are below the third price, so the button is shown but disabled.
        Assert.False(FindButton("SkipButton").interactable);
        // Called directly, bypassing the disabled button: an unaffordable skip still moves nothing
        // and spends nothing.
        missions.MissionSkipped(missions.ActiveMission + 1);
        Assert.Equal(3, missions.ActiveMission);
        Assert.Equal(5, Balance);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheDailyPopupOfASecondLaunchGivesDayOnesRubiesAndCloses()
    {
        string prefs = TempPrefs();
        try
        {
            Program.Boot(prefs);
            // The first launch shows no daily popup; only a later launch on the same prefs does.
            Assert.Null(Object.FindObjectOfType<DailyRewardsPopup>());
            Program.Execute("quit");
            Program.Boot(prefs);
            Assert.NotNull(Object.FindObjectOfType<DailyRewardsPopup>());
            Program.Execute("click ClaimButton");
            // Fresh prefs start at zero rubies, so the balance is day one's reward alone.
            Assert.Equal(GameData.DailyRewards()[0], Balance);
            AssertCountsUp(ShownCurrency(2f), 0);
            Assert.Null(Object.FindObjectOfType<DailyRewardsPopup>());
            Assert.Empty(Host.Errors);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void DailyDaysGiveRubiesThenACarForTwoCyclesThenRubiesAndWrap()
    {
        Program.Boot();
        DailyRewardsManager daily = DailyRewardsManager.Instance;
        daily.ShowDailyRewards();
        List<int> rewards = GameData.DailyRewards();
        List<CarSetup> dailyCars = Cars.Where(c => c.UnlockType == CarUnlockType.DailyReward).ToList();
        // 16 claims are three 5-day cycles plus one that wraps. Claim 9 is day 4 of cycle 1, the
        // second car; claim 14 is day 4 of cycle 2, rubies since both cars are claimed; claim 15
        // is day 0 again.
        for (int claim = 0; claim < 16; claim++)
        {
            int day = claim % 5, cycle = claim / 5, before = Balance;
            daily.DailyRewardButtonPressed();
            Assert.Equal(day < 4 ? rewards[day] : cycle < 2 ? 0 : rewards[4], Balance - before);
            Assert.Equal(Math.Min(2, cycle + (day == 4 ? 1 : 0)), daily.ClaimedCars);
            Assert.Equal(daily.ClaimedCars, dailyCars.Count(c => c.IsUnlocked));
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheSettingsPanelTogglesSoundOffAndOn()
    {
        Program.Boot();
        Assert.Null(FindButton("SoundButton"));
        Program.Execute("click SettingsButton");
        // Lets the settings panel finish opening; the sound button does not exist before.
        Host.Run(0.4f);
        Program.Execute("click SoundButton");
        Assert.Equal(0f, AudioListener.volume);
        // The default is the opposite of the expected value, so a key that was never written
        // fails.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundSettingKey", 1));
        Program.Execute("click SoundButton");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundSettingKey", 0));
        Program.Execute("click SettingsButton");
        Host.Run(0.4f);
        Assert.Null(FindButton("SoundButton"));
        // Closing the panel must leave the settings button usable again.
        Assert.True(FindButton("SettingsButton").interactable);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("ReviewButton")]
    [InlineData("InstagramButton")]
    public void TheReviewAndInstagramButtonsReachTheAndroidBridge(string button)
    {
        Program.Boot();
        List<string> log = Capture(() => Program.Execute("click " + button));
        // Only the bridge class prefix is checked; each button calls a different method after it.
        Assert.Contains(log, l => l.StartsWith("AndroidJavaClass com.establish.striving.Kkoma."));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RemoveAdsKeepsAdsUntilARestoreDeliversAPaidRemoveAds()
    {
        try
        {
            Program.Boot();
            PurchaseManager purchases = PurchaseManager.Instance;
            List<string> log = Capture(() => Program.Execute("click RemoveAdsButton"));
            // The click only sends the purchase request through the bridge; ads stay until a
            // purchase is delivered.
            Assert.Contains("AndroidJavaClass com.establish.striving.Kkoma.oGetItem(removeads)", log);
            Assert.True(purchases.HasAds);

            // A restore with nothing paid must keep ads and keep the button enabled.
            purchases.RestorePurchases();
            Assert.True(purchases.HasAds);
            Assert.True(FindButton("RemoveAdsButton").interactable);

            StandardPurchasingModule.MarkPaid("removeads");
            purchases.RestorePurchases();
            Assert.False(purchases.HasAds);
            Assert.False(FindButton("RemoveAdsButton").interactable);
            Assert.Empty(Host.Errors);
        }
        finally { StandardPurchasingModule.Reset(); }
    }

    [Fact]
    public void TheLeaderboardShowsTheScoreOfTheRoundThatCrashed()
    {
        Program.Boot();
        Program.Execute("tap");
        Host.Run(1.5f);
        Program.Execute("hold");
        Host.Run(1.05f);
        Program.Execute("release");
        Host.Run(4f);
        Assert.True(GameManager.Instance.IsFinished);
        int score = GameManager.Instance.Score;
        Assert.Equal(1, score);
        // Retry starts a new round at score 0, so the leaderboard must still report the crashed
        // round's score.
        Program.Execute("click RetryButton");
        Host.Run(0.5f);
        List<string> log = Capture(() => Program.Execute("click LeaderboardButton"));
        // The posted score is the last field of the logged line.
        Assert.Contains(log, l => l.StartsWith("Social: board") && l.EndsWith(" " + score));
        Assert.Empty(Host.Errors);
    }

    // ---- Rules ----

    [Fact]
    public void CarsStartLockedExceptTheFreeOneAndVideoCarsUnlockOnTheLastVideo()
    {
        Program.Boot();
        CarSetup free = Cars.First(c => c.UnlockType == CarUnlockType.Free);
        Assert.True(free.IsUnlocked);
        Assert.Equal(free.Id, CarUserDataManager.Instance.SelectedCarId);
        Assert.All(Cars.Where(c => c != free), c => Assert.False(c.IsUnlocked));

        // Each rewarded video counts one; the one that reaches ValueToUnlock unlocks and selects the car.
        CarSetup video = Cars.First(c => c.UnlockType == CarUnlockType.VideoWatch);
        Program.Execute("click MarketButton");
        // Starts at 1 so the car is still locked before the click that makes the count reach
        // ValueToUnlock.
        for (int watched = 1; watched <= video.ValueToUnlock; watched++)
        {
            Assert.False(video.IsUnlocked);
            Program.Execute("click VideoButton");
            Assert.Equal(watched, video.AccumulatedValue);
        }
        Assert.True(video.IsUnlocked);
        Assert.Equal(video.Id, CarUserDataManager.Instance.SelectedCarId);
        Assert.Null(FindButton("VideoButton"));
    }

    /// <summary>
    /// Fields are set before Initialize because a new instance with the same SaveKey picks up saved
    /// progress there, as the persistence checks below rely on.
    /// </summary>
    static T Mission<T>(string key, bool persistent, bool additive, int target) where T : BaseMission
    {
        T mission = ScriptableObject.CreateInstance<T>();
        mission.SaveKey = key;
        mission.IsPersistent = persistent;
        mission.IsAdditive = additive;
        mission.Target = target;
        mission.Initialize();
        return mission;
    }

    [Fact]
    public void MissionValuesFollowTheirKind()
    {
        Program.Boot();
        ExactValueMission exact = Mission<ExactValueMission>("Exact", false, true, 3);
        exact.EnterValue(2);
        exact.EnterValue(1);
        // 2 + 1 hits the target of 3 exactly.
        Assert.True(exact.CompletionCheck());
        exact.EnterValue(1);
        Assert.Equal(4, exact.CurrentValue);
        // Going past the target to 4 undoes completion for an exact mission.
        Assert.False(exact.CompletionCheck());

        MaxValueMission max = Mission<MaxValueMission>("Max", false, true, 6);
        foreach (int v in new[] { 5, 9, 4 }) max.EnterValue(v);
        // The highest value is kept even beyond the target of 6.
        Assert.Equal(9, max.CurrentValue);

        BaseMission replace = Mission<BaseMission>("Replace", false, false, 10);
        replace.EnterValue(3);
        replace.EnterValue(4);
        // A non-additive mission keeps only the latest value.
        Assert.Equal(4, replace.CurrentValue);

        // A new launch (new instances, same prefs): only persistent progress survives; completed missions show full.
        Mission<BaseMission>("Kept", true, true, 10).EnterValue(6);
        Mission<BaseMission>("Dropped", false, true, 10).EnterValue(6);
        Assert.Equal(6, Mission<BaseMission>("Kept", true, true, 10).CurrentValue);
        Assert.Equal(0, Mission<BaseMission>("Dropped", false, true, 10).CurrentValue);
        exact.CompleteMission();
        // Reloaded as complete, it shows Target 3 even though it is not persistent and held 4.
        Assert.Equal(3, Mission<ExactValueMission>("Exact", false, true, 3).CurrentValue);
    }

    [Fact]
    public void ThePoolReusesDeactivatedObjectsAndExpandsOnlyWhenAllowed()
    {
        Program.Boot();
        ObjectPooler pooler = ObjectPooler.Instance;
        ObjectPoolItem item = pooler.ItemsToPool.First(i => i.ObjectToPool is MissionButton);
        string type = typeof(MissionButton).FullName;
        // Takes the whole pool, so every pooled row is active and distinct.
        List<MissionButton> taken = Enumerable.Range(0, item.AmountToPool).Select(_ => pooler.GetPooledObject<MissionButton>()).ToList();
        Assert.Equal(item.AmountToPool, taken.Distinct().Count());
        Assert.All(taken, b => Assert.True(b.gameObject.activeInHierarchy));

        // Needs a pool of at least four rows.
        taken[3].Deactivate();
        Assert.Same(taken[3], pooler.GetPooledObject<MissionButton>());

        // All rows are active again, so this call must grow the pool by one.
        MissionButton extra = pooler.GetPooledObject<MissionButton>();
        Assert.DoesNotContain(extra, taken);
        Assert.Equal(item.AmountToPool + 1, pooler.PoolDictionary[type].Count);

        item.ShouldExpand = false;
        // The string overload looks up by the type's full name, the same key as PoolDictionary.
        Assert.Null(pooler.GetPooledObject(type));
        Assert.Equal(item.AmountToPool + 1, pooler.PoolDictionary[type].Count);
    }

    [Theory]
    [InlineData(7, true, 7)]      // under 10 rubies Currency passes speed 0: one icon a ruby
    [InlineData(1003, false, 50)] // capped at 50 icons, the remainder spread over the first ones
    public void RubyIconsCarryExactlyTheAmountAdded(int amount, bool distorted, int icons)
    {
        Program.Boot();
        Currency currency = GameManager.Instance.CurrencyPanel;
        Transform flow = currency.RubyFlow.transform;
        // The flow may hold children before the animation; only the new ones are counted.
        int idle = flow.childCount;
        currency.AddValueWithAnimation(FindButton("MissionsButton").transform, amount, distorted);
        Assert.Equal(icons, flow.childCount - idle);
        Host.Run(3f);
        Assert.Equal(idle, flow.childCount);
        Assert.Equal(amount, currency.VisibleCurrency);
        Assert.Equal(amount, Balance);
    }

    [Fact]
    public void TheBackgroundStaysUntilTheLastPopupClosesAndClosingReturnsPooledRows()
    {
        Program.Boot();
        Func<bool> blurShown = () => Object.FindObjectsOfType<RawImage>().Any(r => r.gameObject.name == "BlurImage");
        Program.Execute("click MissionsButton");
        MissionsPopup missions = Object.FindObjectOfType<MissionsPopup>();
        MissionButton[] rows = missions.GetComponentsInChildren<MissionButton>();
        Assert.Equal(MissionsManager.Instance.Missions.List.Count, rows.Length);
        Assert.True(blurShown());
        Program.Execute("click MarketButton");
        Host.Run(0.3f);
        // Each popup has scaled in to full size over the faded-in blur.
        Assert.Equal(Vector3.one, missions.transform.localScale);
        Assert.Equal(Vector3.one, Object.FindObjectOfType<PopupMarket>().transform.localScale);
        Assert.Equal(1f, Object.FindObjectsOfType<RawImage>().Single(r => r.gameObject.name == "BlurImage").color.a);
        Assert.Contains(Object.FindObjectsOfType<Camera>(), c => !c.enabled);
        Texture still = Object.FindObjectsOfType<RawImage>().Single(r => r.gameObject.name == "BlurImage").texture;
        Assert.NotNull(still);

        missions.CloseButtonPressed();
        // Destroy takes effect at the end of the frame, so one step is needed before the popup is
        // gone.
        Host.Step();
        Assert.Null(Object.FindObjectOfType<MissionsPopup>());
        // The market is still open, so the background must stay.
        Assert.True(blurShown());
        Assert.All(rows, r => Assert.False(r.gameObject.activeSelf));
        Assert.Contains(ObjectPooler.Instance.GetPooledObject<MissionButton>(), rows);

        Object.FindObjectOfType<PopupMarket>().CloseButtonPressed();
        Host.Step();
        Assert.False(blurShown());
        Assert.All(Object.FindObjectsOfType<Camera>(), c => Assert.True(c.enabled));
        // The blurred still goes with the background; the next popup takes a new one.
        Assert.True(still == null);
        Assert.Empty(Host.Errors);
    }
}
