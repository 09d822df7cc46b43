/*
 * Marks the race start: when a "Car"-tagged collider enters its trigger, the camera starts
 * following and the line's visuals animate away. Three tweens run together, all ignoring time
 * scale: text and flag fade out over 1 s, the line shrinks to zero width in 0.5 s, and the text
 * grows to five times its size over 1.2 s. The last to finish, the text tween, deactivates the
 * whole object.
 */
using System.Collections;
using UnityEngine;
using GarnoNo;
using TMPro;

public class StartLine : RGMonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer line;
	[SerializeField]
	private Camera2DFollow cameraFollow;
	[SerializeField]
	private TextMeshPro text;
	[SerializeField]
	private SpriteRenderer flag;

	#region Function Callbacks
	void OnTriggerEnter2D(Collider2D collision)
	{
		// Only a "Car"-tagged collider triggers the start.
		if (collision.CompareTag("Car"))
		{
			cameraFollow.StartFollowing();

			HideElements();
		}
	}
	#endregion


	#region Private Functions
	private void HideElements()
	{
		// Runs on this object with "onupdatetarget" also set to it, so ColorUpdate gets each alpha
		// value.
		iTween.ValueTo(gameObject, new Hashtable
			{
				{"from", 1.0f},
				{"to", 0.0f},
				{"time", 1.0f},
				{"easetype", iTween.EaseType.easeOutSine},
				{"onUpdate", "ColorUpdate"},
				{"onupdatetarget", gameObject},
				{"ignoretimescale", true}
			});

		// Scales only x to 0, collapsing the line sideways while y stays 1.
		iTween.ScaleTo(line.gameObject, new Hashtable
			{
				{"x", 0},
				{"y", 1.0f},
				{"time", 0.5f},
				{"easetype", iTween.EaseType.easeOutSine},
				{"ignoretimescale", true}
			});

		// Finishes last at 1.2 s, so its oncomplete deactivates the object after the other tweens
		// end.
		iTween.ValueTo(text.gameObject, new Hashtable
			{
				{"from", text.rectTransform.sizeDelta},
				{"to", text.rectTransform.sizeDelta * 5},
				{"time", 1.2f},
				{"easetype", iTween.EaseType.easeOutSine},
				{"physics", true},
				{"onupdate", "OnTextSizeUpdate"},
				{"onupdatetarget", gameObject},
				{"oncomplete", "OnAnimationComplete"},
				{"oncompletetarget", gameObject},
				{"ignoretimescale", true}
			});
	}
	#endregion

	#region Callbacks
	private void OnTextSizeUpdate(Vector2 newSize)
	{
		text.rectTransform.sizeDelta = newSize;
	}

	private void OnAnimationComplete()
	{
		gameObject.SetActive(false);
	}

	private void ColorUpdate(float value)
	{
		text.color = text.color.ChangeAlpha(value);
		flag.color = flag.color.ChangeAlpha(value);
	}
	#endregion
}
