/*
 * Shows one of three tutorial panels at a time by fading a CanvasGroup. Each Show method turns off
 * all panels, turns on its own and fades in over 0.25 s; Hide fades out and turns every panel off
 * when the fade ends. Fades use unscaled time, so they also run while time scale is 0.
 */
using UnityEngine;
using GarnoNo;

public class Tutorial : RGMonoBehaviour
{
	[SerializeField]
	private GameObject tapAndHold, hold, release;

	private CanvasGroup _cg;
	private CanvasGroup cg
	{
		// Looks up the CanvasGroup once and caches it.
		get { return _cg ?? (_cg = GetComponent<CanvasGroup>()); }
	}

	public void ShowTapAndHold()
	{
		ResetPanels();
		tapAndHold.SetActive(true);
		
		FadeIn();
	}

	public void ShowHold()
	{
		ResetPanels();
		hold.SetActive(true);

		FadeIn();
	}

	public void ShowRelease()
	{
		ResetPanels();
		release.SetActive(true);

		FadeIn();
	}

	public void Hide()
	{
		FadeOut();
	}

	private void ResetPanels()
	{
		hold.SetActive(false);
		release.SetActive(false);
		tapAndHold.SetActive(false);
	}

	private void FadeIn()
	{
		// Stops a running fade-out, whose oncomplete would otherwise turn off the panel just
		// shown.
		iTween.Stop(gameObject);
		// Starts from the current alpha, so a fade interrupted halfway goes on from there without
		// a jump.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", cg.alpha,
			"to", 1f,
			"time", 0.25f,
			"ignoretimescale", true,
			"onupdate", "OnFadeUpdate"
			));
	}

	private void FadeOut()
	{
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", cg.alpha,
			"to", 0f,
			"time", 0.25f,
			"ignoretimescale", true,
			"onupdate", "OnFadeUpdate",
			"oncomplete", "ResetPanels"
			));
	}

	private void OnFadeUpdate(float val)
	{
		cg.alpha = val;
	}
}
