/*
 * Sliding settings panel. Tapping the settings button alternates between Open and Close; each
 * tweens the background width, the sizes of the three buttons with staggered delays, and the
 * rotation of the settings button. The settings button stays disabled during a transition until
 * OnAnimationComplete re-enables it, and after a close that callback also hides the three buttons.
 * The sound and haptic toggles flip persisted settings and update their button animators.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : RGMonoBehaviour
{
	/// <summary>
	/// 0 - sound is disabled
	/// 1 - sound is active
	/// </summary>
	public bool IsSoundDisabled
	{
		// Stored inverted; a missing key defaults to 1, so sound starts enabled.
		get => PlayerPrefs.GetInt("SoundSettingKey", 1) == 0;
		set => PlayerPrefs.SetInt("SoundSettingKey", value ? 0 : 1);
	}

	[SerializeField] private RectTransform background;
	[SerializeField] private RectTransform soundButton;
	[SerializeField] private RectTransform hapticButton;
	[SerializeField] private RectTransform restoreButton;

	[SerializeField] private Button settingsButton;

	[SerializeField] private Button restoreUIButton;
	[SerializeField] private Button hapticUIButton;

	private bool isOpen;

	private void Start()
	{
		isOpen = false;
		// This class never makes these two buttons interactable again.
		restoreUIButton.interactable = false;
		hapticUIButton.interactable = false;
	}

	private void Open()
	{
		SoundManager.PlaySound(AudioTypes.SlideOpen);
		isOpen = true;
		settingsButton.interactable = false;

		// Only tweens on the panel object are stopped; the size tweens run on the child objects.
		iTween.Stop(gameObject);
		iTween.ValueTo(background.gameObject, iTween.Hash(
			"from", background.sizeDelta,
			"to", new Vector2(226f, background.sizeDelta.y),
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutBack,
			"onupdate", "OnBackgroundSizeUpdate",
			"onupdatetarget", gameObject));

		// Buttons are activated before growing from their current size; Close shrinks them to zero
		// and OnAnimationComplete then hides them.
		soundButton.gameObject.SetActive(true);
		// Delays of 0.05, 0.1 and 0.15 make sound, haptic and restore appear one after another;
		// Close uses the reverse order.
		iTween.ValueTo(soundButton.gameObject, iTween.Hash(
			"from", soundButton.sizeDelta,
			"to", new Vector2(41f, 41f),
			"time", 0.15f,
			"delay", 0.05f,
			"easetype", iTween.EaseType.easeOutBack,
			"onupdate", "OnSoundButtonSizeUpdate",
			"onupdatetarget", gameObject));

		hapticButton.gameObject.SetActive(true);
		iTween.ValueTo(hapticButton.gameObject, iTween.Hash(
			"from", hapticButton.sizeDelta,
			"to", new Vector2(41f, 41f),
			"time", 0.15f,
			"delay", 0.1f,
			"easetype", iTween.EaseType.easeOutBack,
			"onupdate", "OnHapticButtonSizeUpdate",
			"onupdatetarget", gameObject));

		restoreButton.gameObject.SetActive(true);
		iTween.ValueTo(restoreButton.gameObject, iTween.Hash(
			"from", restoreButton.sizeDelta,
			"to", new Vector2(41f, 41f),
			"time", 0.15f,
			"delay", 0.15f,
			"easetype", iTween.EaseType.easeOutBack,
			"onupdate", "OnRestoreButtonSizeUpdate",
			"onupdatetarget", gameObject));

		// This 0.3-second rotation ends no earlier than any other tween in either transition, so
		// its completion callback marks the end of the whole animation.
		iTween.RotateTo(settingsButton.gameObject, iTween.Hash(
			"z", -45,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"oncomplete", "OnAnimationComplete",
			"oncompletetarget", gameObject));

		// Animators are synced with the current settings each time the panel opens.
		hapticButton.GetComponent<Animator>().SetBool("IsActive", !iOSHapticFeedback.Instance.IsDisabled);
		soundButton.GetComponent<Animator>().SetBool("IsActive", !IsSoundDisabled);
	}

	private void Close()
	{
		SoundManager.PlaySound(AudioTypes.SlideOpen);
		isOpen = false;
		settingsButton.interactable = false;

		iTween.Stop(gameObject);

		iTween.ValueTo(background.gameObject, iTween.Hash(
			"from", background.sizeDelta,
			"to", new Vector2(0f, background.sizeDelta.y),
			"time", 0.25f,
			"easetype", iTween.EaseType.easeInBack,
			"onupdate", "OnBackgroundSizeUpdate",
			"onupdatetarget", gameObject));

		iTween.ValueTo(soundButton.gameObject, iTween.Hash(
			"from", soundButton.sizeDelta,
			"to", new Vector2(0, 0),
			"time", 0.15f,
			"delay", 0.1f,
			"easetype", iTween.EaseType.easeInBack,
			"onupdate", "OnSoundButtonSizeUpdate",
			"onupdatetarget", gameObject));

		iTween.ValueTo(hapticButton.gameObject, iTween.Hash(
			"from", hapticButton.sizeDelta,
			"to", new Vector2(0, 0),
			"time", 0.15f,
			"delay", 0.05f,
			"easetype", iTween.EaseType.easeInBack,
			"onupdate", "OnHapticButtonSizeUpdate",
			"onupdatetarget", gameObject));

		iTween.ValueTo(restoreButton.gameObject, iTween.Hash(
			"from", restoreButton.sizeDelta,
			"to", new Vector2(0, 0),
			"time", 0.15f,
			"delay", 0,
			"easetype", iTween.EaseType.easeInBack,
			"onupdate", "OnRestoreButtonSizeUpdate",
			"onupdatetarget", gameObject));

		iTween.RotateTo(settingsButton.gameObject, iTween.Hash(
			"z", 0,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack,
			"oncomplete", "OnAnimationComplete",
			"oncompletetarget", gameObject));
	}

	/// <summary>
	/// iTween calls these onupdate targets by name on this object with the tweened Vector2.
	/// </summary>
	private void OnSoundButtonSizeUpdate(Vector2 value)
	{
		soundButton.sizeDelta = value;
	}

	private void OnHapticButtonSizeUpdate(Vector2 value)
	{
		hapticButton.sizeDelta = value;
	}

	private void OnRestoreButtonSizeUpdate(Vector2 value)
	{
		restoreButton.sizeDelta = value;
	}

	private void OnBackgroundSizeUpdate(Vector2 value)
	{
		background.sizeDelta = value;
	}

	public void OnAnimationComplete()
	{
		// isOpen is set at the start of each transition, so it tells which one just finished.
		if (!isOpen)
		{
			restoreButton.gameObject.SetActive(false);
			hapticButton.gameObject.SetActive(false);
			soundButton.gameObject.SetActive(false);
		}

		settingsButton.interactable = true;
	}

	public void OnSettingsButtonTap()
	{
		if (isOpen)
		{
			Close();
		}
		else
		{
			Open();
		}
	}

	public void OnHapticButtonTap()
	{
		iOSHapticFeedback.Instance.IsDisabled = !iOSHapticFeedback.Instance.IsDisabled;
		hapticButton.GetComponent<Animator>().SetBool("IsActive", !iOSHapticFeedback.Instance.IsDisabled);
	}

	public void OnMusicButtonTap()
	{
		IsSoundDisabled = !IsSoundDisabled;
		// Applies the new setting at once through the global listener volume.
		AudioListener.volume = IsSoundDisabled ? 0f : 1f;
		soundButton.GetComponent<Animator>().SetBool("IsActive", !IsSoundDisabled);
	}

	public void OnRestoreButtonTap()
	{
		PurchaseManager.Instance.RestorePurchases();
	}
}
