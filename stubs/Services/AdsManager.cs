// Stand-in for the ads mediation manager (AdsManager): no consent dialog, a rewarded video is always ready, interstitials are printed.
using UnityEngine;

public class AdsManager
{
    public static AdsManager Instance { get; } = new AdsManager();

    public bool CheckShowConsentDialog()
    {
        Debug.Log("AdsManager.CheckShowConsentDialog: no consent dialog");
        return false;
    }

    public void StartNewGameplayTimer()
    {
        Debug.Log("AdsManager.StartNewGameplayTimer");
    }

    public void HandleEndGameplay()
    {
        Debug.Log("AdsManager.HandleEndGameplay");
    }

    public bool CanShowRewarded()
    {
        Debug.Log("AdsManager.CanShowRewarded: a rewarded video is ready");
        return true;
    }

    public void TryShowInterstitial()
    {
        Debug.Log("AdsManager.TryShowInterstitial: interstitial shown");
    }
}
