/*
 * Shows a start menu until the screen is touched, then fades its CanvasGroup out over 0.5 s,
 * deactivates itself and tells GameManager to start the game. The isAnimating flag is only cleared
 * in Start, so the hide runs at most once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;

public class StartMenu : RGMonoBehaviour 
{
	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private MenuButtons menuButton;

	private bool isAnimating;

	void Start()
	{
		isAnimating = false;
	}

	public void Hide()
	{
		// Blocks a second touch from restarting the fade or the menu close.
		if (isAnimating)
		{
			return;
		}

		isAnimating = true;

		menuButton.Close();

		iTween.ValueTo(gameObject, new Hashtable
			{
				{"from", 1.0f},
				{"to", 0.0f},
				{"time", 0.5f},
				{"easetype", iTween.EaseType.linear},
				{"onUpdate", "OnAlphaUpdate"},
				{"oncomplete", "OnCloseCompleted"}
			});
	}

	#region Update
	public void Update()
	{
		if (isAnimating)
		{
			return;
		}

		if (InputManager.ScreenTouchDown)
		{
			Hide();
		}
	}
	#endregion

	#region Callbacks
	private void OnAlphaUpdate(float value)
	{
		canvasGroup.alpha = value;
	}

	private void OnCloseCompleted()
	{
		gameObject.SetActive(false);
		// Runs after deactivation, once the fade is done.
		GameManager.Instance.StartGame();
	}
	#endregion
}
