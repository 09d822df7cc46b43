/*
 * Shows a restart prompt: CommentThrow turns on its text and slides this object to local x -100
 * while scaling y to 1 over 0.25 s, then drifts to x 8 over 2 s. The T key triggers it directly.
 * No step moves it back.
 */
using UnityEngine;
using TMPro;
using GarnoNo;

public class TapToRestart : RGMonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI restartText;
	[SerializeField]
	private iTween.EaseType appearEase;
	[SerializeField]
	private iTween.EaseType showEase;
	[SerializeField]
	private iTween.EaseType hideEase;

	#region Update
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.T))
		{
			CommentThrow();
		}
	}
	#endregion

	public void CommentThrow()
	{
		restartText.gameObject.SetActive(true);

		CommentAnimation();
	}

	private void CommentAnimation()
	{
		// Both tweens share the same 0.25 s so movement and scale finish together; only the move
		// has a completion callback.
		iTween.MoveTo(gameObject, iTween.Hash("name", "Appear", "time", 0.25f, "easeType", appearEase, "x", -100, "islocal", true, "oncomplete", "OnAppearComplete"));
		iTween.ScaleTo(gameObject, iTween.Hash("name", "AppearS", "time", 0.25f, "easeType", appearEase, "y", 1, "islocal", true));
	}


	#region Callbacks
	void OnAppearComplete()
	{
		iTween.MoveTo(gameObject, iTween.Hash("name", "Show", "time", 2.0f, "easeType", showEase, "x", 8, "islocal", true));
	}
	#endregion
}
