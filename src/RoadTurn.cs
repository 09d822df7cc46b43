/*
 * Turn road piece whose mirroring, stored as a negative x scale, makes it a left rather than a
 * right turn. Rubies and the high-score line follow an arc around the pivot, and the point-index
 * label stays upright while taking on the road's mirroring.
 */
using UnityEngine;
using GarnoNo;

public class RoadTurn : RoadObject
{
	[ReadOnly] [SerializeField] protected bool isFlipped;
	[SerializeField] private PointIndexText RoadIndexText;

	public override void CleanUp()
	{
		RoadIndexText.Reset();

		base.CleanUp();
	}

	public override RoadTypes GetRoadType()
	{
		return isFlipped ? RoadTypes.TurnLeft : RoadTypes.TurnRight;
	}

	public void SetFlip(bool isFlipped)
	{
		this.isFlipped = isFlipped;
		transform.localScale = new Vector3(isFlipped ? -1 : 1, 1, 1);
	}

	public override void ShowHighScoreLine(HighScoreLine line)
	{
		line.gameObject.SetActive(true);
		line.transform.rotation = transform.rotation;
		line.transform.position = transform.position;
		// The negative x scale of a flipped turn reverses the 35-degree swing around the pivot.
		line.transform.RotateAround(GetPivotPoint().position, Vector3.forward, -transform.localScale.x * 35);
	}

	public override void ShowRubies(int count)
	{
		var distance = 10f;
		var r = 4.575f;

		// The start angle is random between the span the rubies need and 80 degrees, and never
		// below 5; each later ruby is 10 degrees lower. For example, 3 rubies start between 20 and
		// 80.
		var angle = Mathf.Max(Random.Range((count - 1) * distance, 80f), 5f);

		for (var i = 0; i < count; i++)
		{
			// The points lie on a circle of radius 4.575 centred at local (4.575, 0).
			var x = r - r * Mathf.Sin(angle * Mathf.Deg2Rad);
			var y = r * Mathf.Cos(angle * Mathf.Deg2Rad);

			SpawnRuby(new Vector3(x, y, 0));

			angle += -distance;
		}
	}

	public override void SetPointIndex(int index, Color textColor)
	{
		RoadIndexText.Index = index;
		RoadIndexText.transform.rotation = Quaternion.identity;
		RoadIndexText.transform.localScale = transform.localScale;
		RoadIndexText.SetColor(textColor.ChangeAlpha(0.3f));
	}

	public override float GetBaseRadius()
	{
		return 4.575f;
	}

	public override void ChangeSortLayer(string sortingLayer)
	{
		base.ChangeSortLayer(sortingLayer);
		RoadIndexText.ChangeSortingLayer(sortingLayer);
	}
}
