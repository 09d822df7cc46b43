/*
 * Straight road piece. It can carry a force, shown by arrow sprites, places its high-score line at
 * a random offset along its up axis and stacks rubies in a centred column.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadStraight : RoadObject
{
	public bool HasForce { get; set; }
	public float Force { get; set; }

	[SerializeField] private GameObject arrows;
	[SerializeField] private List<SpriteRenderer> arrowSprites;

	public override RoadTypes GetRoadType()
	{
		return RoadTypes.Straight;
	}

	public override void Init()
	{
		base.Init();

		HasForce = false;
		arrows.SetActive(false);
	}

	public void AddForce(float force = 0)
	{
		Force = force;
		HasForce = true;

		arrows.SetActive(true);
	}

	public override void ShowHighScoreLine(HighScoreLine line)
	{
		line.gameObject.SetActive(true);
		line.transform.rotation = transform.rotation;
		line.transform.position = transform.position;
		// Random.Range over ints excludes 425, so the offset is 0 to 4.24 in steps of 0.01.
		line.transform.position += line.transform.up.normalized * (Random.Range(0, 425) / 100f);
	}

	public override void ShowRubies(int count)
	{
		var distance = 0.65f;

		var x = 0f;
		// Centres the column. For example, 3 rubies span 1.3, so the first sits at 0.45 + 1.1 =
		// 1.55 and the last at 2.85.
		var startY = 0.45f + (3.5f - ((count - 1) * distance)) / 2f;

		for (var i = 0; i < count; i++)
		{
			var y = startY + i * distance;

			SpawnRuby(new Vector3(x, y, 0));
		}
	}

	public override void ChangeSortLayer(string sortingLayer)
	{
		base.ChangeSortLayer(sortingLayer);

		foreach (var sprite in arrowSprites)
		{
			sprite.sortingLayerName = sortingLayer;
		}
	}
}
