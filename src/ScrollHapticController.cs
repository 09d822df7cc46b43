/*
 * Plays a scroll sound and a selection haptic each time the content has moved more than
 * sensitivity units since the last trigger. Movement is measured on the content's anchored
 * position, not on the normalized value passed in.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollHapticController : RGMonoBehaviour
{
	[SerializeField] private ScrollRect scrollRect;

	[SerializeField] private float sensitivity = 10.0f;

	private Vector2 lastHapticTriggeredPos;

	private void Start()
	{
		scrollRect.onValueChanged.AddListener(OnScrollValueChanged);

		lastHapticTriggeredPos = Vector2.zero;
	}

	private void OnScrollValueChanged(Vector2 value)
	{
		if (Vector2.Distance(scrollRect.content.anchoredPosition, lastHapticTriggeredPos) > sensitivity)
		{
			SoundManager.PlaySound(AudioTypes.MenuScroll);
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
			lastHapticTriggeredPos = scrollRect.content.anchoredPosition;
		}
	}
}
