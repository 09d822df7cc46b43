using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

// The car's and the round's jobs through the real scenes, then the perfect, crash and road rules they rest on.
public class CarTests
{
    static GameManager Game => GameManager.Instance;
    static RoadFactory Roads => RoadFactory.Instance;

    static string Text(string name) => Object.FindObjectsOfType<TMP_Text>().First(t => t.gameObject.name == name).text;

    static void Start()
    {
        Program.Boot();
        Program.Execute("tap");
    }

    [Fact]
    public void ASwingReleasedAwayFromThePerfectPointScoresAPlainPoint()
    {
        Start();
        Assert.True(Bot.Play(() => Game.Score == 1, early: 20f));

        Assert.Equal(0, Game.PerfectStreak);
        Assert.False(Game.IsFinished);
        // The passed turn's number is lit, the next one's not yet.
        PointIndexText[] numbers = Object.FindObjectsOfType<PointIndexText>();
        Assert.Equal(1f, numbers.Single(n => n.Index == 1).GetComponent<TextMeshPro>().color.a);
        Assert.True(numbers.Single(n => n.Index == 2).GetComponent<TextMeshPro>().color.a < 1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThreePerfectsInARowStartFeverAndAMissEndsIt()
    {
        Start();
        Assert.True(Bot.Play(() => Game.Score == 2));
        Assert.False(Game.IsFeverMode);
        Assert.True(Bot.Play(() => Game.Score == 3));

        Assert.True(Game.IsFeverMode);
        Assert.Equal("perfect <size=80%>x<size=100%>3", Text("PerfectText"));
        Assert.True(Bot.Play(() => Game.Score == 4, early: 20f));
        Assert.False(Game.IsFeverMode);
        Assert.Equal(0, Game.PerfectStreak);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ACrashEndsTheRoundAndRetryStartsANewOneThatKeepsTheBest()
    {
        const string targetEvent = "Tenjin.SendEvent player_target";
        Start();
        // This round reaches the gameplay target: its end sends the target event, later rounds' ends don't.
        CarUserDataManager.Instance.GameplayTime = Game.GameSettings.PlayerTargetSeconds;
        Assert.True(Bot.Play(() => Game.Score == 1));
        // Not holding at the next turn drives the car into its wall.
        Assert.Contains(targetEvent, MetaTests.Capture(() => Assert.True(Bot.StepUntil(() => Game.IsFinished))));
        Assert.True(Bot.StepUntil(() => Game.IsGameOver, 60));
        Assert.Equal("1", Text("CurrentScoreText"));
        Assert.Equal("1", Text("BestScoreText"));

        GameManager first = Game;
        Program.Execute("click RetryButton");
        Assert.True(Bot.StepUntil(() => Game != first, 10));
        Assert.Equal(0, Game.Score);
        Assert.NotNull(Object.FindObjectOfType<StartMenu>());
        // The new round's pieces come back from the pool the frame after: none shows its walls yet.
        Host.Step();
        RoadObject[] pieces = Object.FindObjectsOfType<RoadObject>();
        Assert.NotEmpty(pieces);
        Assert.All(pieces, r => Assert.False(r.transform.Find("WallLeft").gameObject.activeSelf));

        Program.Execute("tap");
        Assert.DoesNotContain(targetEvent, MetaTests.Capture(() => Assert.True(Bot.StepUntil(() => Game.IsGameOver))));
        Assert.Equal("0", Text("CurrentScoreText"));
        Assert.Equal("1", Text("BestScoreText"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ContinuePutsTheCarOnTheNextStraightAndItDrivesOnAfterTheCountdown()
    {
        Start();
        Assert.True(Bot.Play(() => Game.Score == Game.GameSettings.MinimumScoreForContinue));
        Assert.True(Bot.StepUntil(() => Game.IsFinished));
        Assert.True(Bot.StepUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Button>().Any(b => b.gameObject.name == "ContinueButton"), 60));
        // The no-thanks button turns clickable only when its fade-in completes.
        UnityEngine.UI.Button noThanks = Object.FindObjectsOfType<UnityEngine.UI.Button>().Single(b => b.gameObject.name == "NoThanksButton");
        Assert.False(noThanks.interactable);
        Assert.True(Bot.StepUntil(() => noThanks.interactable, 180));

        Program.Execute("click ContinueButton");
        TMP_Text countdown = Object.FindObjectsOfType<TMP_Text>().First(t => t.gameObject.name == "ResumeCountdownText");
        Assert.True(Bot.StepUntil(() => countdown.enabled, 60));
        Transform car = Bot.Car.transform, straight = Roads.GetNextStraightRoad().transform;
        Vector3 offset = car.position - straight.position;
        Assert.Equal(RoadTypes.Straight, straight.GetComponent<RoadObject>().GetRoadType());
        Assert.InRange(Vector3.Dot(offset, straight.up), 0f, Prefabs.StraightLength);
        Assert.Equal(0f, Vector3.Dot(offset, straight.right), 3);
        Assert.True(Vector2.Angle(car.up, straight.up) < 0.1f);

        List<string> shown = new List<string>();
        Assert.True(Bot.StepUntil(() =>
        {
            if (countdown.enabled && shown.LastOrDefault() != countdown.text) shown.Add(countdown.text);
            return !Game.IsFinished;
        }, 240));
        Assert.Equal(new[] { "3", "2", "1" }, shown);
        Vector3 revived = car.position;
        Host.Run(0.2f);
        Assert.False(Game.IsFinished);
        Assert.True(Vector3.Dot(car.position - revived, straight.up) > 1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheLevelChangeStraightsCarryRubiesThatTheCarCollects()
    {
        Start();
        Color level0 = Roads.GetCurrentLevelColor();
        Assert.True(Bot.Play(() => Roads.LastEnteredRoad.IsLevelChangerBegin, maxFrames: 2400));
        Assert.NotEmpty(Roads.LastEnteredRoad.GetComponentsInChildren<RubyItem>());
        int rubies = Object.FindObjectsOfType<RubyItem>().Length;
        Assert.Equal(0, CarUserDataManager.Instance.Currency);

        Assert.True(Bot.StepUntil(() => Roads.LastEnteredRoad.IsLevelChangerEnd));
        Assert.False(Game.IsFinished);
        Assert.True(Game.IsFeverMode);
        Assert.Equal(rubies * 2, CarUserDataManager.Instance.Currency);
        // The active rubies mission counts each ruby once, at its fever value.
        Assert.Equal(rubies * 2, MissionsManager.Instance.GetCurrentActiveMission().CurrentValue);
        Assert.NotEqual(level0, Roads.GetCurrentLevelColor());
        // The top panel moves on to the second level's range, 10 to 25 shifted by one.
        Assert.Equal("11", Text("StartPointText"));
        Assert.Equal("26", Text("DestinationText"));
        Assert.Empty(Host.Errors);
    }

    // Shifted toward the pin at the turn's entry the radius changes; letting go early moves the car off the end point.
    [Theory]
    [InlineData(0.35f, 0f, true)]
    [InlineData(0.65f, 0f, false)]
    [InlineData(-0.35f, 0f, true)]
    [InlineData(-0.65f, 0f, false)]
    [InlineData(0f, 10f, true)]
    [InlineData(0f, 15f, false)]
    public void ASwingIsPerfectOnlyInsideTheRadiusBandAndNearTheEndPoint(float towardPin, float early, bool perfect)
    {
        Start();
        Transform car = Bot.Car.transform;
        Assert.True(Bot.StepUntil(() => Roads.GetActiveRoad() != null && Roads.LastEnteredRoad == Roads.GetActiveRoad()));
        car.position += (Roads.GetActivePin().transform.position - car.position).normalized * towardPin;

        Assert.True(Bot.Play(() => Game.Score == 1, early));
        Assert.Equal(perfect ? 1 : 0, Game.PerfectStreak);
    }

    [Fact]
    public void TheCarCrashesIntoAWallOnlyWhileTheRoundRunsOutsideATransition()
    {
        Program.Boot();
        Car car = Bot.Car;
        Transform road = Roads.LastEnteredRoad.transform;
        void Touch(float side)
        {
            car.transform.position = road.position + road.up * 2f + road.right * side;
            Host.Step();
            Host.Step();
        }

        Touch(1.25f);
        Assert.False(Game.IsFinished);
        Touch(0f);
        Program.Execute("tap");
        Assert.True(Bot.StepUntil(() => Game.IsStarted, 60));

        car.TransitionStart(road.GetComponent<RoadObject>());
        Touch(1.25f);
        Assert.False(Game.IsFinished);
        car.TransitionEnd();
        Touch(0f);
        Touch(-1.25f);
        Assert.True(Game.IsFinished);

        // A second wall while finished adds no score.
        Game.Score = 3;
        Touch(1.25f);
        Assert.Equal(0f, CarUserDataManager.Instance.HighScore);
    }

    [Fact]
    public void RoadsOpenWithFourStraightsAndAHalfTurnThenJoinEndToEndByTheTurnRules()
    {
        Program.Boot();
        Car car = Bot.Car;
        List<RoadObject> active = (List<RoadObject>)typeof(RoadFactory).GetField("activeRoads", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Roads);
        // Per spawned piece: type, level at its spawn, flipped, part of the opening or a level change.
        var pieces = new List<(RoadTypes type, int level, bool flipped, bool exempt)>();
        void Record(int from, int level)
        {
            for (int i = from; i < active.Count; i++)
            {
                RoadObject road = active[i];
                if (i > 0)
                {
                    Transform end = active[i - 1].GetEndPoint();
                    Assert.True(Vector3.Distance(end.position, road.transform.position) < 0.001f);
                    Assert.True(Vector2.Angle(end.up, road.transform.up) < 0.1f);
                }
                bool transition = road.IsLevelChangerBegin || road.IsLevelChangerMid || road.IsLevelChangerEnd || road is RoadStraight s && s.HasForce;
                pieces.Add((road.GetRoadType(), level, road.transform.localScale.x < 0, pieces.Count < 4 || transition));
            }
        }
        Record(0, 0);
        Assert.Equal(new[] { RoadTypes.Straight, RoadTypes.Straight, RoadTypes.Straight, RoadTypes.Straight }, pieces.Take(4).Select(p => p.type));
        Assert.Contains(pieces[4].type, new[] { RoadTypes.TurnLeft, RoadTypes.TurnRight });

        // The car, not yet started, is put at the entry of each next piece in turn.
        while (pieces.Count < 150)
        {
            RoadObject next = active[active.IndexOf(Roads.LastEnteredRoad) + 1];
            int count = Roads.SpawnedRoadCount, level = Roads.currentRoadLevel;
            car.transform.position = next.transform.position + next.transform.up * 0.5f;
            car.transform.rotation = next.transform.rotation;
            // Past a back turn the car takes the next road's layer on the first frame and enters it on the second.
            Host.Step();
            Host.Step();
            Assert.Same(next, Roads.LastEnteredRoad);
            Record(active.Count - (Roads.SpawnedRoadCount - count), level);
        }

        for (int i = 1; i < pieces.Count; i++)
            if (pieces[i - 1].type != RoadTypes.Straight)
                Assert.Equal(RoadTypes.Straight, pieces[i].type);
        // A run of more than 3 straights only where they are forced: the opening or a level change.
        for (int i = 0, first = 0; i <= pieces.Count; i++)
        {
            if (i < pieces.Count && pieces[i].type == RoadTypes.Straight) continue;
            Assert.True(i - first <= 3 || pieces.Skip(first).Take(i - first).Any(p => p.exempt), "straights from " + first);
            first = i + 1;
        }
        bool IsBack(RoadTypes t) => t == RoadTypes.LeftBackTurn || t == RoadTypes.RightBackTurn;
        Assert.DoesNotContain(pieces, p => IsBack(p.type) && p.level == 0);
        Assert.Contains(pieces, p => IsBack(p.type));
        Assert.Contains(pieces, p => p.flipped);
    }
}
