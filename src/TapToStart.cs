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
	/// <summary>
	/// The text pulses between its starting alpha and 0.3 every 2 s, and pingPong keeps it looping
	/// for as long as the object lives.
	/// </summary>
	private void StartAnimation()
	{
		Hashtable _tablet = new Hashtable();
		{
			_tablet.Add("from", text.color);
			_tablet.Add("to", new Color(text.color.r, text.color.g, text.color.b, 0.3f));
			_tablet.Add("time", 2.0f);
			_tablet.Add("easetype", iTween.EaseType.easeInOutSine);
			_tablet.Add("loopType", "pingPong");
			_tablet.Add("onupdate", "OnColorUpdated");

			iTween.ValueTo(gameObject, _tablet);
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
