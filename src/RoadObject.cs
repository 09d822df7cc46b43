/*
 * Base for pooled road pieces. Init clears the level-changer flags, starts a fresh ruby list and
 * cross-fades the normal and perfect sprites by the game's fever dial. CleanUp turns the entry
 * trigger back on, hides the walls, deactivates rubies still parented here and returns the piece
 * to the origin. A Car-tagged object touching the trigger shows the walls and raises OnCarEntered,
 * and OnCarExit moves the piece to the DeactiveRoad layer. Subclasses supply the road type, ruby
 * layout, high-score line placement and a base radius, and the perfect radii are that radius plus
 * or minus a shared threshold.
 */
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;

public abstract class RoadObject : PoolableObject
{
	public bool IsLevelChangerEnd { get; set; }
	public bool IsLevelChangerMid { get; set; }
	public bool IsLevelChangerBegin { get; set; }

	public Pin Pin;

	[SerializeField] private Transform EndPoint;

	[SerializeField] private Transform PivotPoint;

	[SerializeField] private List<GameObject> Walls;

	[SerializeField] private List<SpriteRenderer> normalRoads;

	[SerializeField] private List<SpriteRenderer> perfectRoads;

	[SerializeField] private BoxCollider2D enterCollider;

	public UnityAction<RoadObject, Car> OnCarEntered;

	/// <summary>
	/// Created in Init, so SpawnRuby has to run after Init.
	/// </summary>
	private List<RubyItem> activeRubies;

	public abstract RoadTypes GetRoadType();

	public abstract void ShowRubies(int count);

	public abstract void ShowHighScoreLine(HighScoreLine line);

	/// <summary>
	/// Editor gizmos show the inner perfect circle in blue and the outer one in red, both around
	/// the pivot, and a yellow circle of the perfect end-point distance at the perfect point.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (PivotPoint != null)
		{
			Gizmos.color = Color.blue.ChangeAlpha(0.5f);
			var innerPerfectRadius = GetInnerPerfectRadius();
			Gizmos.DrawWireSphere(PivotPoint.position, innerPerfectRadius);

			Gizmos.color = Color.red.ChangeAlpha(0.5f);
			var outerPerfectRadius = GetOuterPerfectRadius();
			Gizmos.DrawWireSphere(PivotPoint.position, outerPerfectRadius);

			Gizmos.color = Color.yellow.ChangeAlpha(0.5f);
			Gizmos.DrawWireSphere(GetPerfectPoint().position, GameManager.Instance.GameSettings.PerfectEndPointDistance);
		}
	}

	public override void CleanUp()
	{
		enterCollider.enabled = true;
		gameObject.layer = LayerMask.NameToLayer("Road");

		// Walls are shown on the car's entry, so they are hidden again for the next use.
		foreach (var wall in Walls)
		{
			wall.SetActive(false);
		}

		if (activeRubies != null)
		{
			foreach (var rubyItem in activeRubies)
			{
				// Only rubies still parented to this road are deactivated; a ruby reparented
				// elsewhere is skipped.
				if (rubyItem.transform.parent == transform)
				{
					rubyItem.Deactivate();
				}
			}

			activeRubies.Clear();
		}

		// Goes through the virtual setters so that subclass overrides also run on reset.
		SetPosition(Vector3.zero);
		SetRotation(Quaternion.identity);
	}

	public virtual Transform GetEndPoint()
	{
		return EndPoint;
	}

	/// <summary>
	/// Defaults to the end point; subclasses can override it to move the target of the perfect
	/// check.
	/// </summary>
	public virtual Transform GetPerfectPoint()
	{
		return EndPoint;
	}

	public Transform GetPivotPoint()
	{
		return PivotPoint;
	}

	/// <summary>
	/// Zero here, so the perfect radii become minus and plus the threshold; RoadTurn returns 4.575.
	/// </summary>
	public virtual float GetBaseRadius()
	{
		return 0f;
	}

	public float GetInnerPerfectRadius()
	{
		// Example: a base of 4.575 and a threshold of 0.5 give an inner radius of 4.075 and an
		// outer radius of 5.075.
		return GetBaseRadius() - GameManager.Instance.GameSettings.PerfectDistanceThreshold;
	}

	public float GetOuterPerfectRadius()
	{
		return GetBaseRadius() + GameManager.Instance.GameSettings.PerfectDistanceThreshold;
	}

	public virtual void SetPointIndex(int index, Color textColor)
	{
	}

	public override void Init()
	{
		IsLevelChangerEnd = false;
		IsLevelChangerBegin = false;
		IsLevelChangerMid = false;

		activeRubies = new List<RubyItem>();

		HandlePerfectRoad();
	}

	public virtual void HandlePerfectRoad()
	{
		// The fever dial sets the alpha of the perfect sprites and one minus it sets the normal
		// ones, so a dial of 0.3 gives 0.3 and 0.7. Sprites at or below 0.01 alpha are disabled
		// instead of drawn invisibly.
		foreach (var perfectSprite in perfectRoads)
		{
			perfectSprite.color = perfectSprite.color.ChangeAlpha(GameManager.Instance.FeverDial);
			perfectSprite.enabled = perfectSprite.color.a > 0.01f;
		}

		foreach (var normalSprite in normalRoads)
		{
			normalSprite.color = normalSprite.color.ChangeAlpha(1f - GameManager.Instance.FeverDial);
			normalSprite.enabled = normalSprite.color.a > 0.01f;
		}
	}

	public virtual void SetPosition(Vector3 position)
	{
		transform.position = position;
	}

	public virtual void SetRotation(Quaternion quaternion)
	{
		transform.rotation = quaternion;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Car"))
		{
			// Disabled so one car entry fires OnCarEntered only once. CleanUp turns it back on and
			// hides the walls again.
			enterCollider.enabled = false;

			foreach (var wall in Walls)
			{
				wall.SetActive(true);
			}

			if (OnCarEntered != null)
			{
				OnCarEntered.Invoke(this, other.GetComponent<Car>());
			}
		}
	}

	public void ActivatePin()
	{
		if (Pin == null)
		{
			return;
		}

		Pin.Enable();
	}

	public void DeactivatePin()
	{
		if (Pin == null)
		{
			return;
		}

		Pin.Disable();
	}

	public RubyItem SpawnRuby(Vector3 position)
	{
		var ruby = ObjectPooler.Instance.GetPooledObject<RubyItem>();
		// Parenting makes localPosition road-relative and lets CleanUp find the ruby later; the
		// rotation is reset in world space.
		ruby.transform.SetParent(transform);
		ruby.transform.localPosition = position;
		ruby.transform.rotation = Quaternion.identity;

		activeRubies.Add(ruby);
		return ruby;
	}

	private Vector3 RandomPointInBox(Vector2 center, Vector2 size)
	{
		return center + new Vector2((Random.value - 0.5f) * size.x,
			Random.value * size.y);
	}

	public virtual void OnCarExit()
	{
		// CleanUp sets the layer back to Road.
		gameObject.layer = LayerMask.NameToLayer("DeactiveRoad");
	}

	public virtual void ChangeSortLayer(string sortingLayer)
	{
		foreach (var sprite in perfectRoads)
		{
			sprite.sortingLayerName = sortingLayer;
		}

		foreach (var sprite in normalRoads)
		{
			sprite.sortingLayerName = sortingLayer;
		}

		// The same name is used as the sprite sorting layer and as the GameObject's physics layer.
		gameObject.layer = LayerMask.NameToLayer(sortingLayer);
	}

	public string GetSortingLayerName()
	{
		return spriteRenderer.sortingLayerName;
	}
}
