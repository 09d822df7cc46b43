/*
 * Shows a "Perfect", "Great" or "Good" text with a slide-in, hold and slide-out sequence.
 * CommentThrow turns on the chosen text and starts the first step; each move's oncomplete starts
 * the next: move to x -100 and scale y to 1, drift to x 100 over 2 s, leave to x 640 and scale y
 * to 0. OnHideComplete turns off all three texts and puts the object back at x -640 for the next
 * run. Keys L, K and J trigger each comment directly.
 */
using UnityEngine;
using GarnoNo;
using TMPro;

public enum ThrowComment
{
	Perfect,
	Great,
	Good
}

public class ThrowCommentHandler : MonoSingleton<ThrowCommentHandler>
{
	[SerializeField]
	private TextMeshProUGUI perfectText;
	[SerializeField]
	private TextMeshProUGUI greatText;
	[SerializeField]
	private TextMeshProUGUI goodText;

	[SerializeField]
	private iTween.EaseType appearEase;
	[SerializeField]
	private iTween.EaseType showEase;
	[SerializeField]
	private iTween.EaseType hideEase;

	#region Awake
	void Awake()
	{
	}
	#endregion

	#region Update
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			CommentThrow(ThrowComment.Perfect);
		}
		if (Input.GetKeyDown(KeyCode.K))
		{
			CommentThrow(ThrowComment.Great);
		}
		if (Input.GetKeyDown(KeyCode.J))
		{
			CommentThrow(ThrowComment.Good);
		}
	}
	#endregion

	/// <summary>
	/// An empty text leaves the label as is; only the Good case uses a given text.
	/// </summary>
	public void CommentThrow(ThrowComment comment, string text = "")
	{
		switch (comment)
		{
			case ThrowComment.Good:
				goodText.gameObject.SetActive(true);

				CommentAnimation();

				// Set after the animation starts, but the tween only moves this object, so the new
				// text still shows in the same frame.
				if (text != string.Empty)
				{
					goodText.text = text;
				}
				break;
			case ThrowComment.Great:
				greatText.gameObject.SetActive(true);

				CommentAnimation();
				break;
			case ThrowComment.Perfect:
				perfectText.gameObject.SetActive(true);

				CommentAnimation();
				break;
			default:
				break;
		}
	}

	private void CommentAnimation()
	{
		iTween.MoveTo(gameObject, iTween.Hash("name", "Appear", "time", 0.25f, "easeType", appearEase, "x", -100f, "islocal", true, "oncomplete", "OnAppearComplete"));
		iTween.ScaleTo(gameObject, iTween.Hash("name", "AppearS", "time", 0.25f, "easeType", appearEase, "y", 1f, "islocal", true));
	}

	#region Callbacks
	void OnAppearComplete()
	{
		// Starts only after the appear move ends, via its oncomplete.
		iTween.MoveTo(gameObject, iTween.Hash("name", "Show", "time", 2.0f, "easeType", showEase, "x", 100f, "islocal", true, "oncomplete", "OnShowComplete"));
	}

	void OnShowComplete()
	{
		// Moves out to x 640 while y scales to 0; the scale tween has no callback, so the move's
		// oncomplete starts the reset.
		iTween.MoveTo(gameObject, iTween.Hash("name", "Hide", "time", 0.25f, "easeType", hideEase, "x", 640f, "islocal", true, "oncomplete", "OnHideComplete"));
		iTween.ScaleTo(gameObject, iTween.Hash("name", "HideS", "time", 0.25f, "easeType", hideEase, "y", 0f, "islocal", true));
	}

	void OnHideComplete()
	{
		// All three are turned off, since this method doesn't know which one was shown.
		goodText.gameObject.SetActive(false);
		greatText.gameObject.SetActive(false);
		perfectText.gameObject.SetActive(false);

		Vector3 tmpPos = transform.localPosition;
		// Puts the object back at the start point, x -640.
		tmpPos.x = -640;
		transform.localPosition = tmpPos;
	}
	#endregion
}
