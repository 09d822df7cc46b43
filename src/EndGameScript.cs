/*
 * Plays the end-of-round screen as a coroutine. It fades the panel in and pops the score elements
 * in one after another with 0.1 s staggered delays, and when a continue is offered it waits on
 * ContinuePanel's countdown. If the player continues, the game resumes and the screen hides
 * itself; otherwise the game is ended, an interstitial is tried, and the ruby bonus and retry
 * buttons pop in. ContinuePanel's willContinue is read only after its countdown finishes.
 */
using System.Collections;
using GarnoNo;
using TMPro;
using UnityEngine;

public class EndGameScript : RGMonoBehaviour
{
    private CanvasGroup _cg;

    [SerializeField]
    private TextMeshProUGUI currentScoreText;
    [SerializeField]
    private TextMeshProUGUI bestScoreText;
    [SerializeField]
    private GameObject bestScoreGroup;
    [SerializeField]
    private GameObject retryButton;
    [SerializeField]
    private RubyBonusButton rubyBonusButton;
    [SerializeField]
    private ContinuePanel continuePanel;

    private CanvasGroup cg
    {
        get
        {
            return _cg ?? (_cg = GetComponent<CanvasGroup>());
        }
    }

    /// <summary>
    /// True once enough rounds have been played since the counter was last reset and a rewarded ad
    /// is available.
    /// </summary>
    private bool willShowVideoReward
    {
        get
        {
            return CarUserDataManager.Instance.PlayCounter >= GameManager.Instance.GameSettings.BonusRubyButtonShowPlayAmount &&
                   AdsManager.Instance.CanShowRewarded();
        }
    }

    public IEnumerator ShowEndRoutine(int score, int bestScore, bool isBest, bool withContinue = false)
    {
        rubyBonusButton.gameObject.SetActive(false);

        currentScoreText.text = score.ToString();
        bestScoreText.text = bestScore.ToString();
        cg.blocksRaycasts = cg.interactable = true;

        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "onupdate", "OnFadeUpdate", "easetype", iTween.EaseType.linear));

        // Everything starts at zero scale so the staggered ScaleTo calls below grow it in.
        currentScoreText.transform.localScale = retryButton.transform.localScale = rubyBonusButton.transform.localScale = bestScoreGroup.transform.localScale = Vector3.zero;

        // Removed first so an end screen shown again in the same round adds it only once.
        rubyBonusButton.OnRewardCollected -= OnRewardCollected;
        rubyBonusButton.OnRewardCollected += OnRewardCollected;

        // Waits out the 0.2 s fade before the pop-ins start.
        yield return new WaitForSeconds(0.2f);
        
        float delayStep = 0.1f;

        float delayTimer = 0f;

        iTween.ScaleTo(currentScoreText.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
        delayTimer += delayStep;

        // The best-score group appears, and takes a delay slot, only when a high score above the
        // default exists.
        if (CarUserDataManager.Instance.HighScore > CarUserDataManager.Instance.DefaultHighscore)
        {
            iTween.ScaleTo(bestScoreGroup, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
            delayTimer += delayStep;
        }

        bool resumeGame = false;

        if (withContinue )
        {
            continuePanel.gameObject.SetActive(true);
            // Runs the countdown inside this coroutine and passes the current delay, so the
            // countdown ring pops in after the score items.
            yield return continuePanel.BeginCountdown(delayTimer, delayStep);
            resumeGame = continuePanel.willContinue;
            if(resumeGame)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f, "onupdate", "OnFadeUpdate", "easetype", iTween.EaseType.linear));
                GameManager.Instance.ResumeGame();
                // Gives the 0.2 s fade time to finish before the panel is disabled.
                yield return new WaitForSeconds(0.25f);
                cg.interactable = cg.blocksRaycasts = false;
                continuePanel.ResetImages();
                continuePanel.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }
            else
            {
                yield return continuePanel.FadeOut();
                continuePanel.gameObject.SetActive(false);

                // Reset so the bonus and retry buttons appear without the delay built up before
                // the countdown.
                delayTimer = 0f;
            }
        }

        if (!resumeGame)
        {
            GameManager.Instance.EndGame();

            AdsManager.Instance.TryShowInterstitial();

            if (willShowVideoReward)
            {
                rubyBonusButton.gameObject.SetActive(true);
                iTween.ScaleTo(rubyBonusButton.gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
                delayTimer += delayStep;
                // Showing the bonus restarts the play count, so the configured number of rounds
                // must pass before it shows again.
                CarUserDataManager.Instance.PlayCounter = 0;
            }

            iTween.ScaleTo(retryButton, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
            delayTimer += delayStep;
        }

    }

    void OnFadeUpdate(float val)
    {
        cg.alpha = val;
    }

    public void RetryButtonPressed()
    {
        GameManager.RestartGame();
    }

    void OnRewardCollected()
    {
        // Taking the reward also restarts the count.
        CarUserDataManager.Instance.PlayCounter = 0;

        rubyBonusButton.RubyBonusScaleOut();
    }
}
