using System.Collections;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContinuePanel : RGMonoBehaviour
{
    
    // buttons
    [SerializeField]
    private Button noThanksButton;

    // countdown
    [SerializeField]
    private Image countdownRing;
    [SerializeField]
    private Transform countdownImage;

    [SerializeField]
    private bool isCountdownEnded;

    [SerializeField]
    private Image glowImage;

    private bool isAdInProgress;

    private CanvasGroup _cg;
    public bool willContinue { get; private set; }

    private CanvasGroup cg
    {
        get
        {
            return _cg ?? (_cg = GetComponent<CanvasGroup>());
        }
    }

    public IEnumerator BeginCountdown(float delay, float delayStep)
    {
        OnGlowFadeUpdate(0);

       countdownImage.localScale = Vector3.zero;
        scaleInEase = iTween.EaseType.easeOutBack;
        countdownRing.fillAmount = 1f;

        OnNoThanksFadeUpdate(0f);
        noThanksButton.transform.localScale = Vector3.one;

        float del = delay;
        iTween.ScaleTo(countdownImage.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", del, "easetype", iTween.EaseType.easeOutBack));
        del += delayStep;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "onupdate", nameof(OnGlowFadeUpdate), "easetype", iTween.EaseType.linear));

        cg.interactable = cg.blocksRaycasts = true;
        cg.alpha = 1;
        // countdown run
        float timer = 0f;
        bool noThanksRevealed = false;
        willContinue = false;

        isCountdownEnded = false;

        float noThanksPopTime = 0.5f;

        // timer run
        float tickTockTimer = 0f;
        float tickTockRate = 0.5f;
        bool tick = false;
        while (timer < GameManager.Instance.GameSettings.ContinueTime)
        {
            if (!isAdInProgress)
            {
                timer += TimeManager.DeltaTime;
                tickTockTimer += TimeManager.DeltaTime;
            }

            if (tickTockTimer >= tickTockRate)
            {
                tickTockTimer -= tickTockRate;
                if (tick)
                {
                    SoundManager.PlaySound(AudioTypes.Tick);
                }
                else
                {
                    SoundManager.PlaySound(AudioTypes.Tock);
                }
                tick = !tick;
            }

            countdownRing.fillAmount = 1 - timer / GameManager.Instance.GameSettings.ContinueTime;

            // no thanks button slide
            if (!noThanksRevealed && timer >= GameManager.Instance.GameSettings.NoThanksRevealTime - noThanksPopTime)
            {
                noThanksRevealed = true;
                iTween.ValueTo(noThanksButton.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", noThanksPopTime, "easetype", iTween.EaseType.linear, "onupdate", nameof(OnNoThanksFadeUpdate), "onupdatetarget", gameObject, "oncomplete", nameof(OnNoThanksFadeComplete), "oncompletetarget", gameObject));
            }

            if (isCountdownEnded)
            {
                break;
            }

            yield return null;
        }

        // countdown reset
        isCountdownEnded = false;

        noThanksButton.interactable = false;
        scaleOutEase = iTween.EaseType.easeInBack;
    }

    void OnGlowFadeUpdate(float val)
    {
        glowImage.color = glowImage.color.ChangeAlpha(val);
    }

    void OnNoThanksFadeUpdate(float val)
    {
        noThanksButton.targetGraphic.color = noThanksButton.targetGraphic.color.ChangeAlpha(val);
    }

    void OnNoThanksFadeComplete()
    {
        noThanksButton.interactable = true;
    }

    void Start()
    {
    }

    private void RemoveEvents()
    {
        MoPubManager.OnRewardedVideoFailedToPlayEvent                   -= OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent                 -= OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent                         -= OnRewardedVideoClosedEvent;
    }

    public IEnumerator FadeOut()
    {
        float timer = 0;
        cg.interactable = cg.blocksRaycasts = false;
        while (timer < 0.25f)
        {
            timer += TimeManager.DeltaTime;
            cg.alpha = 1f - timer / 0.25f;
            yield return null;
        }

        ResetImages();
    }

    public void ResetImages()
    {
        iTween.Stop(countdownImage.gameObject);
        countdownImage.transform.localScale = Vector3.one;
        noThanksButton.transform.localScale = Vector3.zero;
        cg.interactable = cg.blocksRaycasts = false;
        cg.alpha = 0f;
    }

    public void OnEnable()
    {
        MoPubManager.OnRewardedVideoFailedToPlayEvent                   += OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent                 += OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent                         += OnRewardedVideoClosedEvent;
    }

    private void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
    {
        isAdInProgress = false;
    }

    private void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
    {
        willContinue = true;
    }

    private void OnRewardedVideoClosedEvent(string adUnitId)
    {
        Debug.Log("unity-script: I got RewardedVideoAdClosedEvent");

        isAdInProgress = false;
        if (willContinue)
        {
            isCountdownEnded = true;
        }

    }

    public void ContinueButtonPressed()
    {
        willContinue = true;
#if UNITY_ANDROID
        AndroidJavaClass pluginClass = new AndroidJavaClass("com.establish.striving.Kkoma");
        pluginClass.CallStatic("oVideo", "ContinueButtonPressed");
#else
        Debug.Log("ContinueButtonPressed");
#endif
        isAdInProgress = true;
        OnRewardedVideoClosedEvent(""); // simulate ad finish
        AdFinished(); // simulate ad finish
    }

    public void NoThanksButtonPressed()
    {
        if (!willContinue)
        {
            isCountdownEnded = true;
        }
    }

    public void AdFinished()
    {
        SoundManager.PlaySound(AudioTypes.HappySuccess);
        willContinue = true;
        isCountdownEnded = true;
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

}
