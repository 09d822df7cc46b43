/*
 * Renders one pooled mission row from MissionInfo and a row number, and forwards skip and claim
 * presses to MissionsManager by that number. Initialize first puts every group, color and sprite
 * back to a neutral non-active look. It then applies one of four looks: skipped, completed (claim
 * button or tick), active (skip button and highlight), or locked with details hidden. PopIn and
 * PopOut scale the row in and out. CleanUp restores the detail group that the locked look hides.
 */
using UnityEngine;
using GarnoNo;
using UnityEngine.UI;
using TMPro;

public class MissionButton : PoolableObject
{
    /// <summary>
    /// MissionInfo and Popup are assigned from code, not in the inspector. Initialize dereferences
    /// MissionInfo, and SkipButtonPressed dereferences Popup.
    /// </summary>
    [HideInInspector] 
    public BaseMission MissionInfo;
    [HideInInspector] 
    public MissionsPopup Popup;

    [SerializeField] private TextMeshProUGUI explanationText;
    [SerializeField] private TextMeshProUGUI progressText;
    [SerializeField] private TextMeshProUGUI numberText;
    [SerializeField] private TextMeshProUGUI rewardAmountText;
    [SerializeField] private TextMeshProUGUI skipPriceText;
    [SerializeField] private TextMeshProUGUI skippedText;
    [SerializeField] private Image background;
    [SerializeField] private Image claimedTick;
    [SerializeField] private Image progressBackground;
    [SerializeField] private Button skipButton;
    [SerializeField] private Button claimButton;
    [SerializeField] private GameObject rewardGroup;
    [SerializeField] private GameObject detailGroup;
    [SerializeField] private Transform rubyIcon;
    
    /// <summary>
    /// MissionsManager looks up Missions[number - 1], so this number is one-based: row 1 refers to
    /// Missions[0].
    /// </summary>
    private int missionNumber;
    
    public void Initialize(int number, bool isActive = false)
    {
        explanationText.text = MissionInfo.Description;
        // Caps the displayed progress at the target, so a value of 7 against a target of 5 shows
        // "5 / 5".
        int progress = MissionInfo.CurrentValue > MissionInfo.Target ? MissionInfo.Target : MissionInfo.CurrentValue;
        
        progressText.text = $"{progress} / {MissionInfo.Target}";
        rewardAmountText.text = $"+{MissionInfo.Reward}";
        skipPriceText.text = $"-{MissionInfo.SkipPrice}";
        numberText.text = number.ToString();

        missionNumber = number;
            
        // Rows are reused from a pool, so every element is reset here first. Without this, a row
        // that was last active or locked would keep that highlight or hidden state.
        progressBackground.sprite = GameManager.Instance.GameSettings.NonActiveMissionProgressBackground;

        rewardGroup.gameObject.SetActive(true);
        detailGroup.gameObject.SetActive(true);
        skipButton.gameObject.SetActive(false);
        skippedText.gameObject.SetActive(false);
        claimedTick.gameObject.SetActive(false);
        claimButton.gameObject.SetActive(false);
        
        rewardAmountText.color = explanationText.color = Color.white;
        progressText.color = GameManager.Instance.GameSettings.NonActiveMissionProgressColor;
        
        // The order decides priority: skipped wins over completed, and a completed mission never
        // gets the active look even when isActive is true.
        if (MissionInfo.IsSkipped) 
        {
            background.color = GameManager.Instance.GameSettings.SkippedColor;
            skippedText.gameObject.SetActive(true);
        }
        else if (MissionInfo.IsCompleted) 
        {
            background.color = GameManager.Instance.GameSettings.CompletedColor;
            if (MissionInfo.IsClaimed)
            {
                claimedTick.gameObject.SetActive(true);
            }
            else
            {
                claimButton.gameObject.SetActive(true);
            }
        }
        else if (isActive)
        {
            background.color = GameManager.Instance.GameSettings.ActiveColor;
            skipButton.gameObject.SetActive(true);
            progressText.color = GameManager.Instance.GameSettings.ActiveMissionProgressColor;
            progressBackground.sprite = GameManager.Instance.GameSettings.ActiveMissionProgressBackground;
            
            explanationText.color = GameManager.Instance.GameSettings.ActiveMissionTextColor;

            // The skip button is only clickable when the player can pay the same SkipPrice shown
            // in skipPriceText.
            skipButton.interactable = GameManager.Instance.CanAfford(MissionInfo.SkipPrice);
        }
        else
        {
            // Locked rows hide the reward, progress and details, and replace the description with
            // "???".
            background.color = GameManager.Instance.GameSettings.InactiveColor;
            rewardGroup.gameObject.SetActive(false);
            progressText.text = string.Empty;
            explanationText.text = "???";
            detailGroup.SetActive(false);
        }
    }

    public void PopIn(float delay)
    {
        iTween.Stop(gameObject);
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delay, "easetype", iTween.EaseType.easeOutBack));
    }

    public void PopOut(float delay)
    {
        iTween.Stop(gameObject);
        // Unlike PopIn, this does not reset the scale first, so it shrinks from whatever scale the
        // row currently has.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "delay", delay, "easetype", iTween.EaseType.easeOutBack));
    }
    
    public void SkipButtonPressed()
    {
        MissionsManager.Instance.MissionSkipped(missionNumber);
        Popup.ScrollToNewMission();
    }
    
    public void ClaimButtonPressed()
    {
        SoundManager.PlaySound(AudioTypes.HappySuccess);
        MissionsManager.Instance.MissionClaimed(missionNumber, rubyIcon);
    }

    /// <summary>
    /// Only detailGroup needs restoring here, because the locked branch turns it off and Initialize
    /// resets every other element itself.
    /// </summary>
    public override void CleanUp()
    {
        detailGroup.SetActive(true);
    }

    public override void Init()
    {
        
    }
}
