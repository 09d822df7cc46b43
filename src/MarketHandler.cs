/*
 * Builds and maintains the horizontal list of car tiles in the market. InitializeUI creates one
 * MarketCarItem per CarSetup, gives each its index, a back-reference, the ruby bonus button and a
 * staggered animation phase, and then jumps the scroll to the selected car. Tiles call back into
 * UpdateUI and ScrollToSelected after a selection, and UpdateUI redraws the random-unlock button
 * and every tile. UnlockRandomPressed spends the random-unlock price on one locked ruby car.
 */
using GarnoNo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarketHandler : MonoBehaviour
{
    [SerializeField] private Transform contentTransform;

    public UnityAction<int> OnSelectionChange;

    private List<MarketCarItem> marketButtons;

    [SerializeField] private MarketCarItem marketButtonTemplate;

    [SerializeField] private RubyBonusButton rubyBonusButton;

    [SerializeField] private UnlockRandomButton unlockRandomButton;

    [SerializeField] private TextMeshProUGUI randomUnlockPriceText;

    [SerializeField] private TextMeshProUGUI randomText;

    private ScrollRect scrollRect;

    private void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// On each enable the UI is refreshed. Before InitializeUI has run, marketButtons is null, so
    /// only the random button is updated.
    /// </summary>
    private void OnEnable()
    {
        UpdateUI();
    }

    public void InitializeUI()
    {
        randomUnlockPriceText.text = string.Format("{0}", GameManager.Instance.GameSettings.RandomUnlockPrice);

        this.marketButtons = new List<MarketCarItem>();

        List<CarSetup> carDetails = CarUserDataManager.Instance.carDetails.List;

        int i = 0;
        // Tiles get phases 0, 0.1, 0.2 and so on. The eleventh tile reaches 1.0, which the tile's
        // animation wraps back to 0.
        var phasing = 0f;
        var phasingOffset = 0.1f;
        foreach (CarSetup carSetup in carDetails)
        {
            var marketButton = Instantiate(marketButtonTemplate);
            marketButton.transform.SetParent(contentTransform);
            marketButton.transform.localScale = Vector3.one;
            marketButton.Index = i++;
            marketButton.Handler = this;
            marketButton.RubyBonus = rubyBonusButton;
            this.marketButtons.Add(marketButton);
            marketButton.Setup(carSetup,phasing);
            phasing += phasingOffset;
        }

        StartCoroutine(HandleScroll(false));
    }

    public void ScrollToSelected()
    {
        StartCoroutine(HandleScroll(true));
    }

    /// <summary>
    /// Finds the selected tile and waits for the end of the frame so the layout is built before the
    /// scroll position is set.
    /// </summary>
    private IEnumerator HandleScroll(bool withAnim = true)
    {
        var button = marketButtons.Where(p => p.itemDetail.Id == CarUserDataManager.Instance.SelectedCarId).FirstOrDefault();
        var index = marketButtons.IndexOf(button);
        button.GetComponent<Selectable>().Select();
        yield return new WaitForEndOfFrame();
        float middlePointCarIndex = 1.5f;
        float minScroll = middlePointCarIndex;
        // With 6 tiles the range runs from 1.5 to 3.5, so index 2 maps to 0.25. Indexes 0 and 1
        // clamp to 0, and indexes 4 and 5 clamp to 1, which keeps edge cars off-centre.
        float maxScroll = marketButtons.Count - middlePointCarIndex - 1f;
        if (withAnim)
        {
            // The scroll position is tweened over 0.5 seconds, and each step is applied by
            // OnScrollUpdate, which is found by name.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", scrollRect.horizontalNormalizedPosition,
                "to", Mathf.InverseLerp(minScroll, maxScroll, index),
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutSine,
                "onupdate", "OnScrollUpdate"));
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = Mathf.InverseLerp(minScroll, maxScroll, index);
        }
        scrollRect.Rebuild(CanvasUpdate.LatePreRender);
    }

    private void OnScrollUpdate(float val)
    {
        scrollRect.horizontalNormalizedPosition = val;
    }

    public void UpdateUI()
    {
        var canAffordRandom = GameManager.Instance.CanAfford(GameManager.Instance.GameSettings.RandomUnlockPrice);
        if (unlockRandomButton != null)
        {
            unlockRandomButton.SetAffordState(canAffordRandom);
        }

        // Tiles are refreshed only when they exist and the market is active in the hierarchy.
        if (marketButtons == null || gameObject == null || !gameObject.activeInHierarchy)
        {
            return;
        }

        foreach (var item in marketButtons)
        {
            if (item != null)
            {
                item.UpdateButton();
            }
        }
    }

    public void UnlockRandomPressed()
    {
        // If no tile qualifies and the pick returns null, nothing is spent, but the sound still
        // plays and the UI still refreshes.
        var canAfford = unlockRandomButton.CanAfford();
        if (canAfford)
        {
            SoundManager.PlaySound(AudioTypes.UnlockCar);
            var eligible = marketButtons.Where(o => o.IsEligibleForRandom);
            MarketCarItem unlocked = eligible.GetRandom();
            if (unlocked != null && GameManager.Instance.SpendCurrency(GameManager.Instance.GameSettings.RandomUnlockPrice))
            {
                unlocked.UnlockItem();
            }

            UpdateUI();
            ScrollToSelected();
        }
        else
        {
            rubyBonusButton.Shake();
            SoundManager.PlaySound(AudioTypes.Error);
        }
    }
}
