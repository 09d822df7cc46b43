/*
 * Full-turn road piece whose direction comes from isFlipped and whose rubies and high-score line
 * are placed along its 3.305-unit arc.
 */
using UnityEngine;

public class FullTurnRoad : RoadTurn 
{
	public override RoadTypes GetRoadType ()
	{
		return isFlipped ? RoadTypes.RightFullTurn : RoadTypes.LeftFullTurn;
	}

	public override void ShowHighScoreLine (HighScoreLine line)
	{
        line.gameObject.SetActive (true);
		line.transform.rotation = transform.rotation;
		line.transform.position = transform.position;
		// On a flipped piece with negative x scale the 70 degree swing reverses direction.
		line.transform.RotateAround (GetPivotPoint ().position, Vector3.forward, -transform.localScale.x * 70f);
	}

	public override void ShowRubies (int count)
	{
        float degreeValue = 10f;
        float radius = 3.305f;
        // Start angle is random between (count-1)*10 and 170 degrees, at least 5, then shifted by
        // -90, and each ruby steps 10 degrees back; count 3 with a roll of 20 places rubies at
        // -70, -80 and -90.
        float startDegree = Mathf.Max(Random.Range((count - 1) * degreeValue, 170f), 5f) - 90f;

        for (int i = 0; i < count; i++)
        {
            float x = radius - radius * Mathf.Sin(Mathf.Deg2Rad * startDegree);
            float y = radius * Mathf.Cos(Mathf.Deg2Rad * startDegree);
            SpawnRuby(new Vector3(x, y, 0f));
            startDegree += -degreeValue;
        }
    }

    public override float GetBaseRadius ()
	{
        return 3.305f;
    }
}
