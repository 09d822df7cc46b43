/*
 * Drives the top progress bar. Setting CurrentPoint redraws the bar fill, the current-point marker
 * and the high-score text, all against the span from startPoint to destinationPoint. AnimateBar
 * tweens the fill width, and OnSizeUpdate moves the current-point marker with it each frame.
 * LevelUp sets a new span and bar color. UpdateHighscoreUI places a separate high-score marker on
 * the same scale.
 */
using System.Collections;
using UnityEngine;
using GarnoNo;
using TMPro;
using UnityEngine.UI;

public class TopPanel : RGMonoBehaviour 
{
	#region Variables
	[SerializeField]
	private Image barImage;
	[SerializeField]
	private RectTransform barRect;
	[SerializeField]
	private RectTransform currentPointBg;
	[SerializeField]
	private Image currentPointBgImage;
	[SerializeField]
	private TextMeshProUGUI currentPointText;
	[SerializeField]
	private RectTransform highscoreBg;
	[SerializeField]
	private TextMeshProUGUI highscoreText;
	[SerializeField]
	private TextMeshProUGUI totalCurrency;
	[SerializeField]
	private TextMeshProUGUI destinationText;
	[SerializeField]
	private TextMeshProUGUI startPointText;

	/// <summary>
	/// Width of a full bar; fill widths and marker positions are computed from it.
	/// </summary>
	[SerializeField]
	private float barWidth;

	/// <summary>
	/// Stays 0 until LevelUp sets it, so the first span is 0 to 11.
	/// </summary>
	private int startPoint;
	private int destinationPoint;

	private int currentPoint;
	#endregion

	#region Properties
	public int CurrentPoint
	{
		get{ return currentPoint;}
		set
		{
			currentPoint = value;
			// Each set, even with the same value, starts a new bar tween.
			UpdateCurrentPointUI();
		}
	}

	#endregion

	#region Start
	void Start()
	{
		destinationPoint = 11;
		destinationText.text = destinationPoint.ToString();

		// Goes through the property, so the bar and texts are drawn once at startup.
		CurrentPoint = 0;
		startPointText.text = startPoint.ToString();

		UpdateTotalCurrency();
	}
	#endregion

	#region Public Functions
	public void UpdateTotalCurrency()
	{
		totalCurrency.text = RGUserDataManager.Instance.Currency.ToString();
	}

	#endregion

	#region Private Functions
	public void UpdateCurrentPointUI(float duration = 0.3f)
	{
		// Capped at 1 so the bar never passes full, but not floored, so a point below startPoint
		// gives a negative share. For example, start 0, destination 11 and current 5 give 5/11,
		// about 0.45 of barWidth.
		float newValuePerc = Mathf.Min((currentPoint - startPoint) * 1.0f / (destinationPoint - startPoint), 1.0f);
		float newWidth = barWidth * newValuePerc;
		AnimateBar(new Vector2(newWidth, barRect.sizeDelta.y), duration);

		currentPointText.text = string.Format("{0}", CurrentPoint);

		// The high-score text shows whichever is larger, the stored high score or the current
		// point.
		int highScore = (int)RGUserDataManager.Instance.HighScore;

		if (currentPoint > highScore)
		{
			highscoreText.text = currentPoint.ToString();
		}
		else
		{
			highscoreText.text = highScore.ToString();
		}
	}

	public void AnimateBar(Vector2 newSize, float duration)
	{
		// Stops any tween on this object so a new bar animation replaces a running one and starts
		// from the current width.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, new Hashtable
			{
				{"from", barRect.sizeDelta},
				{"to", newSize},
				{"time", duration},
				{"easetype", iTween.EaseType.easeInOutSine},
				{"onUpdate", "OnSizeUpdate"}
			});
	}
	#endregion
	
	#region Callbacks
	private void OnSizeUpdate(Vector2 value)
	{
		this.barRect.sizeDelta = value;

		// The marker's x is the fill width minus half of barWidth, so it goes from -barWidth/2 at
		// empty to +barWidth/2 at full.
		currentPointBg.anchoredPosition = new Vector2(barRect.sizeDelta.x - barWidth * 0.5f, currentPointBg.anchoredPosition.y);
		currentPointText.rectTransform.anchoredPosition = new Vector2(currentPointBg.anchoredPosition.x, currentPointText.rectTransform.anchoredPosition.y);
	}
	#endregion

	#region Level Up
	public void LevelUp(Color newColor, int startPoint, int destinationPoint)
	{
		// this is because of range limit
		if (destinationPoint == 0)
		{
			// A destination of 0 is treated as 10000, so the bar never reaches full.
			destinationPoint = 10000;
		}

		// Both ends get 1 added; for example, LevelUp(c, 10, 20) gives a span of 11 to 21.
		this.startPoint = startPoint + 1 ;
		this.destinationPoint = destinationPoint + 1;

		// Redraws with the new span over a slower 1.2 s.
		UpdateCurrentPointUI(1.2f);
		ChangeColorOfBar(newColor);

		startPointText.text = this.startPoint.ToString();
		destinationText.text = this.destinationPoint.ToString();
	}

	public void ChangeColorOfBar(Color newColor)
	{
		// Stops a running color tween so the new one starts from the current color.
		iTween.Stop(barImage.gameObject);

		// The tween runs on the bar image's object, but "onupdatetarget" sends each value to
		// OnColorUpdate here.
		iTween.ValueTo(barImage.gameObject, new Hashtable
			{
				{"from", barImage.color},
				{"to", newColor},
				{"time", 1.2f},
				{"easetype", iTween.EaseType.linear},
				{"onUpdate", "OnColorUpdate"},
				{"onupdatetarget", gameObject}
			});
	}

	public void OnColorUpdate(Color newColor)
	{
		// The bar and the current-point background always change color together.
		barImage.color = newColor;
		currentPointBgImage.color = newColor;
	}
	#endregion

	#region Highscore

	public void UpdateHighscoreUI()
	{
		int highScore = (int)RGUserDataManager.Instance.HighScore;

		// Position is measured over the start-to-destination span, as the bar fill is. For example,
		// a high score of 5 with start 0 and destination 11 sits at about 45% of the bar.
		float highScorePerc = Mathf.Min((highScore - startPoint) * 1.0f / (destinationPoint - startPoint), 1.0f);

		// Same half-width offset as the current-point marker; the text is moved 15 further right.
		float newXpos = barWidth * highScorePerc;

		highscoreBg.anchoredPosition = new Vector2(newXpos - barWidth * 0.5f, highscoreBg.anchoredPosition.y);
		highscoreText.rectTransform.anchoredPosition = new Vector2((newXpos - barWidth * 0.5f) + 15, highscoreText.rectTransform.anchoredPosition.y);
		highscoreText.text = string.Format("{0}", highScore);

		// Below 10% of the span the high-score marker is hidden, so it doesn't sit at the bar's
		// start.
		if (highScorePerc < 0.1f)
		{
			highscoreBg.gameObject.SetActive(false);
			highscoreText.gameObject.SetActive(false);
		}
		else
		{
			highscoreBg.gameObject.SetActive(true);
			highscoreText.gameObject.SetActive(true);
		}
	}

	#endregion
}
