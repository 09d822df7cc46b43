using GarnoNo;
using GarnoNo.Popup;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Animates the side menu buttons in and out and keeps their alert icons and the ads button in step
/// with game state.
/// </summary>
public class MenuButtons : RGMonoBehaviour
{
    [SerializeField] private List<MenuButtonItem> leftButtons;

    [SerializeField] private List<MenuButtonItem> rightButtons;

    [SerializeField] private MissionsPopup missionsPopupTemplate;
    [SerializeField] private PopupMarket popupMarketTemplate;

    [SerializeField] private Currency currency;

    private void Start()
    {
        for (int i = 0; i < leftButtons.Count; i++)
        {
            var item = leftButtons.ElementAt(i);
            // Staggers buttons by 0.1 s; the right side is offset another 0.05 s so the two
            // columns alternate.
            item.Show(i * 0.1f);
        }

        for (int i = 0; i < rightButtons.Count; i++)
        {
            var item = rightButtons.ElementAt(i);
            item.Show(i * 0.1f + 0.05f);
        }

        // We want to show the missions notification icon when the menu appears
        if (MissionsManager.Instance.GetUnclaimedMissionCount() > 0)
        {
            rightButtons.ElementAt(0).ShowNotification(); // The missions button is the first one to the right
        }

        // Disable the ads removal button if the player already removed ads
        if (!PurchaseManager.Instance.HasAds)
        {
            DisableAdsButton();
        }

        // Show notification icon on the market button, if the money is more than 1000, right from the start
        if (CarUserDataManager.Instance.Currency >= 1000)
        {
            leftButtons.ElementAt(0).ShowNotification();
        }

        // Subscribe for the money amount events
        currency.OnCurrencyUpdate += () =>
        {
            if (CarUserDataManager.Instance.Currency >= 1000)
            {
                leftButtons.ElementAt(0).ShowNotification();
            }
            else
            {
                leftButtons.ElementAt(0).HideNotification();
            }
        };

        // Supbscribe to PurchaseManager, in case player bought no ads events
        PurchaseManager.Instance.OnAdsRemoved += OnAdsRemoved;
    }

    private void DisableAdsButton()
    {
        // The ads removal button must be third in the left list.
        leftButtons.ElementAt(2).DisableButton();
    }

    // ========================= Right Button Actions =========================

    public void OnInstagramButtonTap()
    {
        using (AndroidJavaClass c = new AndroidJavaClass("com.establish.striving.Kkoma"))
        {
            c.CallStatic("oVoteGameStore");
        }
    }

    public void OnReviewButtonTap()
    {
        using (AndroidJavaClass c = new AndroidJavaClass("com.establish.striving.Kkoma"))
        {
            c.CallStatic("oVoteGameStore");
        }
    }

    public void OnLeaderboardButtonTap()
    {
        GameCenterManager.Instance.ShowLeaderboard();
    }

    // ========================= Left Button Actions =========================

    public void OnCarMarketButtonTap()
    {
        var popup = Instantiate(popupMarketTemplate);
        PopupManager.Instance.Show(popup);
        popup.Init();
    }

    public void OnMissonsButtonTap()
    {
        var popup = Instantiate(missionsPopupTemplate);
        popup.OnClose += delegate
        {
            // Hide missions notification icon when popup is closed
            // But only if there's no claimable missions
            if (MissionsManager.Instance.GetUnclaimedMissionCount() <= 0)
            {
                rightButtons.ElementAt(0).HideNotification();
            }
        };
        PopupManager.Instance.Show(popup); // Display missions popup
        popup.Init(0.1f);
    }

    public void OnNoAdsButtonTap()
    {
        PurchaseManager.Instance.RemoveAds();
    }

    // ========================= Events Handlers =========================

    private void OnAdsRemoved(PurchaseEventArgs args)
    {
        if (!PurchaseManager.Instance.HasAds)
        {
            DisableAdsButton();
        }
    }

    public void OnDestroy()
    {
        // Stop listening to events; a hidden menu still disables the ads button
        if (PurchaseManager.Instance != null)
        {
            PurchaseManager.Instance.OnAdsRemoved -= OnAdsRemoved;
        }
    }

    // ========================= Housekeeping =========================

    public void Close() {
        for (int i = 0; i < leftButtons.Count; i++)
        {
            var item = leftButtons.ElementAt(i);
            // Left buttons slide out 140 left and right buttons 140 right, with the same stagger
            // used by Start.
            item.Hide(i * 0.1f, -140f);
        }

        for (int i = 0; i < rightButtons.Count; i++)
        {
            var item = rightButtons.ElementAt(i);
            item.Hide(i * 0.1f + 0.05f, 140f);
        }
    }
}
