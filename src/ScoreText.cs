/*
 * Score label that shows 0.0 m at start until SetText replaces it.
 */
using GarnoNo;
using TMPro;
using UnityEngine;

public class ScoreText : RGMonoBehaviour
{
	[SerializeField] private TextMeshProUGUI meshPro;

	private void Start()
	{
		SetText("0.0 m");
	}

	public void SetText(string text)
	{
		meshPro.SetText(text);
	}
}
