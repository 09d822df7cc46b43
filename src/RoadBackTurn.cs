/*
 * A back-turn road piece. It reports itself as left or right from isFlipped, and rotates its enter
 * and exit segments when moved between the "OverRoad" and "Road" layers.
 */
using UnityEngine;

public class RoadBackTurn : RoadTurn {

    [SerializeField] private Transform EnterRoad;
	[SerializeField] private Transform ExitRoad;

    [SerializeField] private Transform PerfectPoint;

    public override RoadTypes GetRoadType() {
        return isFlipped ? RoadTypes.RightBackTurn : RoadTypes.LeftBackTurn;
    }

    public override float GetBaseRadius() {
        return 3.305f;
    }

    public override void ShowRubies(int count) {
    }

    public override Transform GetPerfectPoint() {
        return this.PerfectPoint;
    }

    public override void ChangeSortLayer(string sortingLayer) {
		// On "OverRoad" the enter and exit segments turn 270 and 90 degrees about z; any other
		// layer puts both back to 0. The same name is then used as the object's physics layer.
		if(sortingLayer == "OverRoad") {
			EnterRoad.localRotation = Quaternion.Euler(0, 0, 270);
			ExitRoad.localRotation = Quaternion.Euler(0, 0, 90);
		} else {
			EnterRoad.localRotation = Quaternion.Euler(0, 0, 0);
			ExitRoad.localRotation = Quaternion.Euler(0, 0, 0);
		}

        gameObject.layer = LayerMask.NameToLayer(sortingLayer);
    }

    public override void ShowHighScoreLine(HighScoreLine line) {
        line.gameObject.SetActive(true);
        line.transform.rotation = transform.rotation;
        line.transform.position = this.transform.position + this.transform.up * 4.25f * 1.278f;
        
        // The line is placed along the piece's up axis and then swung 150 degrees about the pivot.
        // The sign comes from localScale.x, so a mirrored piece swings the other way.
        line.transform.RotateAround(this.GetPivotPoint().position, Vector3.forward, -transform.localScale.x * 150f);
    }
}
