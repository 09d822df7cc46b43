/*
 * Generates an endless track of pooled road pieces, each placed at the end point of the one before
 * it. Start lays four straights and one half turn, then fills the list up to poolCount with random
 * picks. Whenever the car enters a road near the end of the list, the oldest road is dropped and
 * one more is picked. PickARandomRoad limits turns using left, right and straight counters kept by
 * IncreaseAddedCount. SpawnWithType also runs level changes: once PointCount passes the next
 * level's threshold, a run of straights is flagged with begin, mid and end markers, which
 * CarEntered turns into car, UI and background changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

using GarnoNo;

public enum RoadTypes
{
	Straight,
	LeftHalfTurn,
	RightHalfTurn,
	LeftFullTurn,
	RightFullTurn,
	LeftBackTurn,
	RightBackTurn,
	TurnLeft,
	TurnRight
}

[System.Serializable]
public class ReorderableListLevel : ReorderableList<RoadLevelDetails> { }

public class RoadFactory : MonoSingleton<RoadFactory> {

    public RoadObject LastEnteredRoad {
        get;
        private set;
    }

    public int SpawnedRoadCount {
        get;
        set;
    }

    public int PointCount {
        get;
        set;
    }

    [SerializeField] private LevelChangerUIHandler levelUIHandler;
    [SerializeField] private SpeedParticle speedParticle;
    [SerializeField] private BackgroundHandler camBackground;
    private List<RoadObject> activeRoads;

    [SerializeField] private ReorderableListLevel roadLevels;
    [SerializeField] private Transform roadsParent;
    [SerializeField] private int poolCount;
    [SerializeField] private HighScoreLine highScoreLine;
    [SerializeField] private Car currentCar;

    private Transform lastRoad;

    private RoadObject lastActivePinRoad;

    /// <summary>
    /// currentRoadLevel rises when a transition's last road is spawned, but currentColorLevel only
    /// rises when the car enters the mid road. The colour therefore lags the generated layout.
    /// </summary>
    public int currentRoadLevel = 0;
    private int currentColorLevel = 0;
    public int transitionRoadCount;
    private bool isInTransition = false;

    private int spawnedAfterTransitionStart = 0;
    private int spawnedAfterTransitionEnd = 0;

    /// <summary>
    /// Every turn type sets this to 1, so the next pick is a straight. SpawnStraightRoad decrements
    /// it, and it may go below zero, which still means no forcing.
    /// </summary>
    private int forceToSpawnStraightCount = 0;

    private int leftTurnCount = 0;
    private int rightTurnCount = 0;
    private int straightCount = 0;
    private bool canAddBackTurn = false;

    /// <summary>
    /// Each back turn toggles this flag; it chooses the sort layer for roads spawned after it.
    /// </summary>
    private bool isRoadHigh;

    void Awake() {
        SetBackgroundColor();
    }

    public void SetBackgroundColor() {
        this.camBackground.ChangeBackgroundColor(this.roadLevels.List.ElementAt(this.currentColorLevel).BackgroundColor, false);
    }

    public Color GetCurrentLevelColor() {
        return this.roadLevels.List.ElementAt(this.currentColorLevel).BackgroundColor;
    }

    // The PointToChange of the colour level offset levels past the current one; 0 past the last level.
    public int GetLevelPointToChange(int offset) {
        // With currentColorLevel 2 and offset 1, this reads level 3's PointToChange if that level
        // exists.
        int level = this.currentColorLevel + offset;
        return level < this.roadLevels.List.Count ? this.roadLevels.List.ElementAt(level).PointToChange : 0;
    }

	// Use this for initialization
	void Start () {
        this.isRoadHigh = false;

        this.activeRoads = new List<RoadObject>();

		SpawnWithType(RoadTypes.Straight);
		SpawnWithType(RoadTypes.Straight);
		SpawnWithType(RoadTypes.Straight);
		SpawnWithType(RoadTypes.Straight);
		// The fifth starting piece is a left or right half turn with equal chance.
		SpawnWithType((Random.Range(0, 2) == 1) ? RoadTypes.LeftHalfTurn : RoadTypes.RightHalfTurn);
        // then continue randomly

        int alreadySpawned = activeRoads.Count;
        for(int i = 0; i < poolCount - alreadySpawned; i++) {
            PickARandomRoad();
        }

        LastEnteredRoad = activeRoads.ElementAt(2);
	}

    public void HandlePerfectRoads() {
        if(this.activeRoads != null) {
            foreach(RoadObject road in this.activeRoads) {
                road.HandlePerfectRoad();
            }
        }
    }

	void PickARandomRoad() {
        if(isInTransition || forceToSpawnStraightCount > 0) {
			SpawnWithType(RoadTypes.Straight);
			return;
		}

		List<RoadTypes> options = new List<RoadTypes>();

		// Back turns need level above 0, and a half or back turn since the last full turn. Even
		// then they are offered only on a 1-in-3 roll, because the integer Range gives 0 to 2. A
		// right back turn needs leftTurnCount below 1, and a left one needs rightTurnCount below
		// 1.
		if(canAddBackTurn && currentRoadLevel > 0 && Random.Range(0, 3) == 1) {
			if(leftTurnCount < 1)
				options.Add(RoadTypes.RightBackTurn);
			if(rightTurnCount < 1)
				options.Add(RoadTypes.LeftBackTurn);
		}

		// The counters stay in 0 to 2. At 2 a side offers no turn, at 1 it offers only a half
		// turn, and at 0 it offers half and full turns.
		if(leftTurnCount < 2) {
			options.Add(RoadTypes.LeftHalfTurn);
			if(leftTurnCount < 1)
				options.Add(RoadTypes.LeftFullTurn);
		}

		if(rightTurnCount < 2) {
			options.Add(RoadTypes.RightHalfTurn);
			if(rightTurnCount < 1)
				options.Add(RoadTypes.RightFullTurn);
		}
		// Straight is offered until three straights in a row, and always when no turn is allowed,
		// so options is never empty.
		if(straightCount < 3 || options.Count == 0)
			options.Add(RoadTypes.Straight);

		RoadTypes pick = options.ElementAt(UnityEngine.Random.Range(0, options.Count));

		SpawnWithType(pick);
    }

	void SpawnWithType(RoadTypes type) {
		RoadObject spawnRoad;
		// During a transition the requested type is ignored. The first call adds an extra straight
		// before the counted one, so the run holds transitionRoadCount + 1 straights.
		if(isInTransition && spawnedAfterTransitionStart < transitionRoadCount) {
			if(spawnedAfterTransitionStart == 0)
				SpawnStraightRoad();

			spawnedAfterTransitionStart++;

			spawnRoad = SpawnStraightRoad();

			if(spawnedAfterTransitionStart == 1) {
				spawnRoad.IsLevelChangerBegin = true;
			}

			if(spawnedAfterTransitionStart < transitionRoadCount - 1) {
                ((RoadStraight) spawnRoad).AddForce(0);
                
                // Rubies grow with the level and are capped at 6: level 1 gives 4, and level 3 or
                // higher gives 6. The last two roads of the run get no force or rubies.
                spawnRoad.ShowRubies(Mathf.Min(3 + currentRoadLevel, 6));
            }

		} else if(type == RoadTypes.LeftHalfTurn) {
			forceToSpawnStraightCount = 1;
			spawnRoad = SpawnTurnRoad(true);
		} else if(type == RoadTypes.RightHalfTurn) {
			forceToSpawnStraightCount = 1;
			spawnRoad = SpawnTurnRoad(false);
		} else if(type == RoadTypes.LeftFullTurn) {
			forceToSpawnStraightCount = 1;
			spawnRoad = SpawnFullTurnRoad(true);
		} else if(type == RoadTypes.RightFullTurn) {
			forceToSpawnStraightCount = 1;
			spawnRoad = SpawnFullTurnRoad(false);
		} else if(type == RoadTypes.LeftBackTurn) {
			forceToSpawnStraightCount = 1;
			spawnRoad = SpawnBackRoad(true);
			// The flag flips after SetupRoad, so the back turn keeps the old layer and the roads
			// after it use the other one.
			SwitchRoadLevel();
		} else if(type == RoadTypes.RightBackTurn) {
			forceToSpawnStraightCount = 1;
			spawnRoad = SpawnBackRoad(false);
			SwitchRoadLevel();
		} else {
			spawnRoad = SpawnStraightRoad();
		}

        if(!isInTransition)
            spawnedAfterTransitionEnd++;

        // Only non-straight pieces spawned outside a transition get a point number. The piece
        // numbered HighScore + 1 carries the high score line, but only once the high score is
        // above the default.
        if(!isInTransition && type != RoadTypes.Straight) {
            PointCount++;
            spawnRoad.SetPointIndex(PointCount, roadLevels.List.ElementAt(currentRoadLevel).TextColor);

            if(CarUserDataManager.Instance.HighScore > CarUserDataManager.Instance.DefaultHighscore && PointCount == (int) CarUserDataManager.Instance.HighScore + 1) {
                spawnRoad.ShowHighScoreLine(this.highScoreLine);
            }
        }

        // A transition starts only after more than five pieces since the last one, if a next level
        // exists and PointCount is above its PointToChange. The straights begin on the next call.
        if(spawnedAfterTransitionEnd > 5 && !isInTransition && currentRoadLevel < this.roadLevels.List.Count - 1) {
            if(PointCount > this.roadLevels.List.ElementAt(this.currentRoadLevel + 1).PointToChange) {
                spawnedAfterTransitionEnd = 0;
                isInTransition = true;
                spawnedAfterTransitionStart = 0;
            }
        }

        if(spawnedAfterTransitionStart == transitionRoadCount - 3) {
            spawnRoad.IsLevelChangerMid = true;
        }

        // The road that brings the count to transitionRoadCount ends the transition and raises the
        // road level.
        if(isInTransition && spawnedAfterTransitionStart >= transitionRoadCount) {
            spawnRoad.IsLevelChangerEnd = true;
            isInTransition = false;
            currentRoadLevel++;
        }

        // The counters see the requested type. PickARandomRoad only asks for Straight during a
        // transition, so they count straights then.
        IncreaseAddedCount(type);
	}

    /// <summary>
    /// A half turn shifts the balance by one toward its side. A full turn shifts it by two and
    /// blocks back turns. A straight run longer than three lowers both counters. Afterwards both
    /// are clamped to 0 to 2; for example, a left full turn from 0/0 leaves left 2 and right 0.
    /// </summary>
    void IncreaseAddedCount(RoadTypes type) {
        if(type == RoadTypes.LeftHalfTurn) {
            canAddBackTurn = true;
            leftTurnCount++;
            straightCount = 0;
            rightTurnCount--;
        } else if(type == RoadTypes.RightHalfTurn) {
            canAddBackTurn = true;
            leftTurnCount--;
            straightCount = 0;
            rightTurnCount++;
        } else if(type == RoadTypes.LeftFullTurn) {
            leftTurnCount += 2;
            straightCount = 0;
            rightTurnCount -= 2;
            canAddBackTurn = false;
        } else if(type == RoadTypes.RightFullTurn) {
            leftTurnCount -= 2;
            straightCount = 0;
            rightTurnCount += 2;
            canAddBackTurn = false;
        } else if(type == RoadTypes.RightBackTurn) {
            canAddBackTurn = true;
            leftTurnCount++;
            straightCount = 0;
            rightTurnCount = 1;
        } else if(type == RoadTypes.LeftBackTurn) {
            canAddBackTurn = true;
            leftTurnCount = 1;
            straightCount = 0;
            rightTurnCount++;
        } else {
            straightCount++;

            if(straightCount > 3) {
                leftTurnCount--;
                rightTurnCount--;
            }
        }

        leftTurnCount = Mathf.Min(
            Mathf.Max(
                leftTurnCount,
                0
            ), 2
        );

        rightTurnCount = Mathf.Min(
            Mathf.Max(
                rightTurnCount,
                0
            ), 2
        );
    }

    RoadObject SpawnStraightRoad() {
		RoadStraight straightRoad = ObjectPooler.Instance.GetPooledObject<RoadStraight>();

        SetupRoad(straightRoad);
		forceToSpawnStraightCount--;

        return straightRoad;
    }

	RoadObject SpawnTurnRoad(bool isLeft) {
		RoadTurn turnRoad = ObjectPooler.Instance.GetPooledObject<RoadTurn>();

        SetupRoad(turnRoad);
		turnRoad.SetFlip(isLeft);

        return turnRoad;
    }
	
	RoadObject SpawnFullTurnRoad(bool isLeft) {
		FullTurnRoad turnRoad = ObjectPooler.Instance.GetPooledObject<FullTurnRoad>();

        SetupRoad(turnRoad);
		turnRoad.SetFlip(isLeft);

        return turnRoad;
    }
    
    RoadObject SpawnBackRoad(bool isLeft) {
		RoadBackTurn turnRoad = ObjectPooler.Instance.GetPooledObject<RoadBackTurn>();

        SetupRoad(turnRoad);
		turnRoad.SetFlip(isLeft);

        return turnRoad;
    }

	void SetupRoad(RoadObject road) {
		// The first road goes to (0, -8.5, 0) with its own rotation. Later roads take the position
		// and rotation of the previous end point.
		if(lastRoad != null) {
			road.SetPosition(lastRoad.position);
			road.SetRotation(lastRoad.rotation);
		} else {
			road.SetPosition(new Vector3(0, -8.5f, 0));
		}

        road.transform.SetParent(roadsParent);

        if(isRoadHigh)
            road.ChangeSortLayer("OverRoad");
        else
            road.ChangeSortLayer("Road");

		// The handler is removed after the first entry, in CarEntered, or in CleanAllRoads.
		road.OnCarEntered += CarEntered;
        lastRoad = road.GetEndPoint();
        activeRoads.Add(road);

        SpawnedRoadCount++;
    }

    void CarEntered(RoadObject road, Car car) {
        if(road == null)
            return;
        
		// Begin starts the speed particles and the car and UI transition. Mid advances the colour
		// level and fades the background. End finishes the car and UI transition.
		if(road.IsLevelChangerBegin) {
            if(speedParticle != null)
                speedParticle.StartEmitting(road.transform);

			car.TransitionStart(road);
			levelUIHandler.TransitionStart();
		} else if(road.IsLevelChangerMid) {
            currentColorLevel++;

            if(speedParticle != null)
                speedParticle.StopEmitting();

			car.TransitionMid();
			camBackground.ChangeBackgroundColor(GetCurrentLevelColor(), true);
		} else if(road.IsLevelChangerEnd) {
			car.TransitionEnd();
			levelUIHandler.TransitionEnd();
		}
        
		if(LastEnteredRoad != null)
			LastEnteredRoad.OnCarExit();

		LastEnteredRoad = road;
		// The pin is refreshed when the car has no rope attached, or when the current pin sits on
		// a back turn.
		if(!car.HasActiveRopeConnection || lastActivePinRoad is RoadBackTurn)
			UpdateActivePin();

        int currentIndexOfRoad = activeRoads.IndexOf(road);
        // The oldest road is recycled once the entered road is among the last nine entries, so the
        // list keeps its length. With poolCount 20, that happens from index 11 on.
        if(currentIndexOfRoad > activeRoads.Count - 10) {
            RoadObject firstRoad = activeRoads.FirstOrDefault();

			if(firstRoad != null) {
				activeRoads.RemoveAt(0);
				firstRoad.Deactivate();
				PickARandomRoad();
			}
        }

        road.OnCarEntered -= CarEntered;
    }

	public void UpdateActivePin() {
		int activeIndex = activeRoads.IndexOf(LastEnteredRoad);
		int lastActiveIndex = activeRoads.IndexOf(lastActivePinRoad);
		// The pin only moves forward. IndexOf returns -1 for null or recycled roads, so a missing
		// old pin counts as behind. The pin goes to the first road with a pin among the entered
		// road and the one after it.
		if(lastActiveIndex < activeIndex) {
			currentCar.PinChanged();
			// correct index
			if(lastActiveIndex > -1) {
				// deactivate last road pin
				lastActivePinRoad.DeactivatePin();
				lastActivePinRoad = null;
			}

			for(int i = activeIndex; i < Mathf.Min(activeIndex + 2, activeRoads.Count); i++) {
				RoadObject nextRoad = activeRoads.ElementAt(i);
				if(nextRoad.Pin != null) {
					nextRoad.ActivatePin();

					lastActivePinRoad = nextRoad;
					break;
				}
			}
		}
	}

	public Pin GetActivePin() { 
		return lastActivePinRoad != null ? lastActivePinRoad.Pin : null;
	}

	public RoadObject GetActiveRoad() {
		return lastActivePinRoad != null ? lastActivePinRoad : null;
	}

	public RoadObject GetNextStraightRoad() {
		// Returns the first straight from the entered road onward, or LastEnteredRoad itself if no
		// straight follows.
		RoadObject nextRoad = LastEnteredRoad;
		int currentIndex = activeRoads.IndexOf(LastEnteredRoad);

		for(int i = currentIndex; i < activeRoads.Count; i++) {
			RoadObject road = activeRoads[i];
			if(road != null && road.GetRoadType() == RoadTypes.Straight) {
				nextRoad = road;
				break;
			}
		}

		return nextRoad;
	}

    public void CleanAllRoads() {
        // Each road is deactivated and unhooked, so recycled pieces do not call CarEntered later.
        foreach(RoadObject road in activeRoads) {
            road.Deactivate();
            road.OnCarEntered -= CarEntered;
        }

        activeRoads.Clear();
    }

    void SwitchRoadLevel() {
        this.isRoadHigh = !this.isRoadHigh;
    }
}
