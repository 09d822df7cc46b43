using System.Collections.Generic;
using UnityEngine;
using GarnoNo;

/// <summary>
/// The player's car. It drives along transform.up on its own; holding the screen ropes it to the
/// active pin and it orbits the pin at the distance it had when the rope caught, letting go drives
/// it on along the tangent.
/// </summary>
public class Car : GarnoNo.RGMonoBehaviour
{
	[SerializeField] private float minSpeed = 7f;
	[SerializeField] private float maxSpeed = 10f;
	// Added to the speed while the last entered road is a straight with a force (level change).
	[SerializeField] private float forceSpeed = 4f;
	// The tutorial asks for the release when the car faces the road's exit within this angle.
	[SerializeField] private float releaseHintAngle = 5f;

	[SerializeField] private Rope rope;
	[SerializeField] private Transform[] wheelPoints;
	[SerializeField] private TopPanel topPanel;
	[SerializeField] private PerfectLightHandler perfectLight;

	public Color CurrentTrailColor { get; set; }

	public bool HasActiveRopeConnection
	{
		get { return activePin != null; }
	}

	private Pin activePin;
	private float radius;
	// 1 orbits counter-clockwise (pin on the left), -1 clockwise.
	private float direction;

	private List<WheelTrail> wheelTrails = new List<WheelTrail>();
	private DriftingPoint driftingPoint;
	private string sortingLayer = "Road";

	private RoadObject transitionRoad;

	private RoadObject tutorialRoad;
	private bool isReleaseShown;

	private float Speed
	{
		get
		{
			var speed = Mathf.Lerp(minSpeed, maxSpeed, GameManager.Instance.GlobalDifficulty);
			var straight = RoadFactory.Instance.LastEnteredRoad as RoadStraight;

			if (straight != null && straight.HasForce)
				speed += forceSpeed;

			return speed;
		}
	}

	private void Start()
	{
		GameManager.Instance.UpdateSelectedCar();
	}

	private void FixedUpdate()
	{
		if (!GameManager.Instance.IsStarted || GameManager.Instance.IsFinished)
			return;

		var isFirstRopeFrame = false;

		if (activePin == null)
		{
			if (InputManager.ScreenTouching && RoadFactory.Instance.GetActivePin() != null)
			{
				Attach(RoadFactory.Instance.GetActivePin());
				isFirstRopeFrame = true;
			}
		}
		else if (!InputManager.ScreenTouching)
		{
			LetGo(true, true);
		}

		var step = Speed * Time.deltaTime;

		if (activePin != null)
		{
			Orbit(step);
			rope.CalculateForPin(activePin, isFirstRopeFrame);
			driftingPoint.Step(transform.position);
		}
		else
		{
			if (transitionRoad != null)
				CorrectToTransitionRoad();

			transform.position += transform.up * step;
		}

		if (CarUserDataManager.Instance.IsNewUser)
			UpdateTutorial();
	}

	private void Orbit(float step)
	{
		var center = activePin.transform.position;
		center.z = transform.position.z;
		var offset = Quaternion.Euler(0, 0, direction * step / radius * Mathf.Rad2Deg) * (transform.position - center);
		offset = offset.normalized * radius;

		transform.position = center + offset;
		// Heading along the tangent: the radius angle itself counter-clockwise, opposite clockwise.
		var angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(0, 0, direction > 0 ? angle : angle + 180f);
	}

	private void CorrectToTransitionRoad()
	{
		var t = GameManager.Instance.GameSettings.LevelUpTransitionCorrectionSpeed * Time.deltaTime;
		var along = transitionRoad.transform.up;
		var offset = transform.position - transitionRoad.transform.position;

		// Pulls the side offset from the centre line and the heading towards the road's heading.
		transform.position -= (offset - along * Vector3.Dot(offset, along)) * t;
		transform.rotation = Quaternion.Lerp(transform.rotation, transitionRoad.transform.rotation, t);
	}

	private void Attach(Pin pin)
	{
		activePin = pin;

		Vector2 toPin = pin.transform.position - transform.position;
		radius = toPin.magnitude;
		direction = transform.up.x * toPin.y - transform.up.y * toPin.x > 0 ? 1f : -1f;

		pin.AttachToJoint(rigidbody2d);
		SoundManager.PlayTireScreech();

		foreach (var wheelPoint in wheelPoints)
		{
			var trail = ObjectPooler.Instance.GetPooledObject<WheelTrail>();
			trail.transform.SetParent(wheelPoint);
			trail.transform.localPosition = Vector3.zero;
			trail.ChangeTrailColor(CurrentTrailColor);
			trail.ChangeSortingLayer(sortingLayer);
			wheelTrails.Add(trail);
		}

		driftingPoint = ObjectPooler.Instance.GetPooledObject<DriftingPoint>();

		if (CarUserDataManager.Instance.IsNewUser)
		{
			isReleaseShown = false;
			GameManager.Instance.Tutorial.ShowHold();
		}
	}

	/// <summary>
	/// The rope state is cleared first, because UpdateActivePin calls PinChanged back.
	/// </summary>
	private void LetGo(bool checkPerfect, bool updatePin)
	{
		var pin = activePin;
		activePin = null;

		rope.Hide();
		pin.DetachFromJoint();
		SoundManager.StopTireScreech();

		// Left on the road under the pooler, which takes them back when the fade ends.
		foreach (var trail in wheelTrails)
		{
			trail.transform.SetParent(ObjectPooler.Instance.transform, true);
			trail.Fadeout();
		}

		wheelTrails.Clear();

		driftingPoint.EndDrifting();
		driftingPoint = null;

		if (CarUserDataManager.Instance.IsNewUser)
			GameManager.Instance.Tutorial.Hide();

		if (checkPerfect)
		{
			var road = RoadFactory.Instance.GetActiveRoad();
			var isPerfect = radius >= road.GetInnerPerfectRadius() && radius <= road.GetOuterPerfectRadius()
				&& Vector2.Distance(transform.position, road.GetPerfectPoint().position) <= GameManager.Instance.GameSettings.PerfectEndPointDistance;

			if (isPerfect)
				GameManager.Instance.PerfectSuccess();
			else
				GameManager.Instance.PerfectFail();
		}

		if (updatePin)
			RoadFactory.Instance.UpdateActivePin();
	}

	/// <summary>
	/// Called by RoadFactory while it moves the active pin on; it moves the pin itself afterwards.
	/// </summary>
	public void PinChanged()
	{
		if (activePin != null)
			LetGo(true, false);
	}

	private void UpdateTutorial()
	{
		var road = RoadFactory.Instance.GetActiveRoad();

		if (activePin == null)
		{
			if (road != null && RoadFactory.Instance.LastEnteredRoad == road && tutorialRoad != road)
			{
				tutorialRoad = road;
				GameManager.Instance.Tutorial.ShowTapAndHold();
			}
		}
		else if (!isReleaseShown && Vector2.Angle(transform.up, road.GetEndPoint().up) < releaseHintAngle)
		{
			isReleaseShown = true;
			GameManager.Instance.Tutorial.ShowRelease();
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		var pointCollider = other.GetComponent<PointCollider>();
		if (pointCollider == null)
			return;

		GameManager.Instance.Score++;
		pointCollider.PointIndex.LightText();
		topPanel.CurrentPoint = GameManager.Instance.Score;

		// Past a back turn the road runs over (or under) the earlier road.
		if (pointCollider.IsSortChanger)
			ChangeSortingLayer(sortingLayer == "Road" ? "OverRoad" : "Road");
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.GetComponent<RoadObject>() == null)
			return;

		if (!GameManager.Instance.IsStarted || GameManager.Instance.IsFinished || transitionRoad != null)
			return;

		// Crash. The pin still moves on if the car had already entered the road after the pin's
		// road while roped; CompleteEndGame stops the car and resets the perfect streak.
		if (activePin != null)
			LetGo(false, true);

		GameManager.Instance.CompleteEndGame(RGUserDataManager.Instance.AddNewScore(GameManager.Instance.Score));
	}

	private void ChangeSortingLayer(string newSortingLayer)
	{
		sortingLayer = newSortingLayer;
		gameObject.layer = LayerMask.NameToLayer(sortingLayer);

		spriteRenderer.sortingLayerName = sortingLayer;
		trailRenderer.sortingLayerName = sortingLayer;
		rope.ChangeSortingLayer(sortingLayer);

		foreach (var trail in wheelTrails)
			trail.ChangeSortingLayer(sortingLayer);
	}

	/// <summary>
	/// Puts the car (stopped and free since the crash) in the middle of the next straight, facing
	/// along it. The middle keeps it off the entry trigger and the point collider of the turn before.
	/// </summary>
	public void ReviveCar()
	{
		var road = RoadFactory.Instance.GetNextStraightRoad();

		transform.position = Vector3.Lerp(road.transform.position, road.GetEndPoint().position, 0.5f);
		transform.rotation = road.transform.rotation;
		trailRenderer.Clear();

		// A road's physics layer carries the name of its sorting layer.
		ChangeSortingLayer(LayerMask.LayerToName(road.gameObject.layer));
	}

	public void TransitionStart(RoadObject road)
	{
		transitionRoad = road;
	}

	public void TransitionMid()
	{
		// The colour level has just moved on: the trails and the top panel take the new level.
		GameManager.Instance.UpdateFeverValues();
		var roads = RoadFactory.Instance;
		topPanel.LevelUp(roads.GetCurrentLevelColor(), roads.GetLevelPointToChange(0), roads.GetLevelPointToChange(1));
	}

	public void TransitionEnd()
	{
		transitionRoad = null;
	}

	public void ChangeSelectedCar(CarSetup setup)
	{
		if (setup != null)
			spriteRenderer.sprite = setup.Image;
	}

	public void SetPerfectCar()
	{
		perfectLight.Light();
	}

	public void SetNormalCar()
	{
		perfectLight.Dim();
	}

	public void UpdateTireTrailColors(Color color)
	{
		foreach (var trail in wheelTrails)
			trail.ChangeTrailColor(color);
	}

	public void UpdateCarTrailColor(Color color)
	{
		trailRenderer.startColor = color.ChangeAlpha(trailRenderer.startColor.a);
	}

	public void UpdateCarTrailLength(float length)
	{
		trailRenderer.time = length;
	}
}
