/*
 * Pulses the "tap to start" text: from Start on, its alpha goes between its original value and 0.3
 * over 2 s each way, repeating without end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarnoNo;

public class TapToStart : RGMonoBehaviour 
{		
	[SerializeField]
	private TextMeshProUGUI text;

	#region Start
	void Start()
	{
		StartAnimation();
	}
	#endregion

	#region Private Functions
	private void StartAnimation()
	{
		Hashtable fadeHash = new Hashtable();
		{
			fadeHash.Add("from", text.color);
			// Keeps the text's RGB and changes only alpha, so only transparency animates.
			fadeHash.Add("to", new Color(text.color.r, text.color.g, text.color.b, 0.3f));
			fadeHash.Add("time", 2.0f);
			fadeHash.Add("easetype", iTween.EaseType.easeInOutSine);
			fadeHash.Add("loopType", "pingPong");
			fadeHash.Add("onupdate", "OnColorUpdated");

			iTween.ValueTo(gameObject, fadeHash);
		}
	}
	#endregion

	#region Callbacks
	private void OnColorUpdated(Color color)
	{
		text.color = color;
	}
	#endregion
}
