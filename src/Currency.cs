/*
 * Shows the player's ruby balance with a displayed count that can lag behind the stored total in
 * CarUserDataManager, so the number can climb as animated rubies land. Start syncs the display to
 * the stored value and hooks the ruby flow's reach callback. AddValueWithAnimation commits the
 * full amount to storage at once, and each arriving ruby then adds its share to the display
 * through OnRubyReach.
 */
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Currency : RGMonoBehaviour 
{
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private TextMeshProUGUI valueText;
    [SerializeField]
    private RubyFlowHandler rubyFlow;
    [SerializeField]
    private Transform rubyIconTransform;

    public UnityAction OnCurrencyUpdate;

    private int visibleCurrency;

    public RubyFlowHandler RubyFlow
    {
        get { return rubyFlow; }
    }

    public int VisibleCurrency
    {
        get
        {
            return visibleCurrency;
        }
        set
        {
            // Every assignment, including the += in IncreaseVisibleCurrency, redraws the text.
            visibleCurrency = value;
            UpdateUI();
        }
    }

    // Use this for initialization
    void Start()
    {
        Sync();
        SetupRubyFlow();
    }

    public void Sync()
    {
        VisibleCurrency = CarUserDataManager.Instance.Currency;
    }

    public void UpdateUI ()
    {
        valueText.SetText (VisibleCurrency.ToString());
    }

    public void IncreaseVisibleCurrency(int amount)
    {
        VisibleCurrency += amount;
    }

    public void SetValuePermanent(int value)
    {
        CarUserDataManager.Instance.Currency = value;
        // Syncing after the write makes the display jump straight to the new total instead of
        // waiting for an animation.
        Sync();
        if (OnCurrencyUpdate != null)
        {
            OnCurrencyUpdate.Invoke();
        }
    }
	
    public void AddValueWithAnimation(Transform rubyStartingPos, int claimedRubies, bool isDistorted = true)
    {
        CarUserDataManager.Instance.Currency += claimedRubies;

        float speed = 15f;
        // Below 150 rubies the speed drops to a tenth of the amount, so 50 rubies gives 5 while
        // 300 keeps 15; the ulong cast then drops any fraction.
        if (claimedRubies / speed < 10f)
        {
            speed = claimedRubies / 10f;
        }

        if (isDistorted)
        {
            rubyFlow.SpawnRubyFlowDistorted((ulong)claimedRubies, (ulong)speed, 50, rubyStartingPos, rubyIconTransform);
        }
        else
        {
            rubyFlow.SpawnRubyFlowTwoStep((ulong)claimedRubies, (ulong)speed, 50, rubyStartingPos, rubyIconTransform);
        }
        if (OnCurrencyUpdate != null)
        {
            OnCurrencyUpdate.Invoke();
        }
    }

    private void SetupRubyFlow()
    {
        rubyFlow
            .SetReferenceCamera(uiCamera)
            .AddOnRubyReach(OnRubyReach);
    }

    private void OnRubyReach(ulong amount)
    {
        SoundManager.PlaySound(AudioTypes.RubyCollect);
        IncreaseVisibleCurrency((int)amount);
    }
}
