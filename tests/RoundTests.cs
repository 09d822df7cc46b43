using UnityEngine;
using Xunit;

// A round played through the real scenes, as the console plays it.
public class RoundTests
{
    [Fact]
    public void HoldingAtTheFirstTurnAndReleasingAtItsExitScoresAPerfectPoint()
    {
        Program.Boot();
        Program.Execute("tap");
        Host.Run(1.5f);
        Program.Execute("hold");
        // A moment after the hold the rope is already attached.
        Host.Run(0.05f);
        Assert.True(Object.FindObjectOfType<Car>().HasActiveRopeConnection);
        Host.Run(1f);
        Program.Execute("release");
        Host.Run(0.3f);

        Assert.Equal(1, GameManager.Instance.Score);
        Assert.Equal(1, GameManager.Instance.PerfectStreak);
        Assert.False(GameManager.Instance.IsFinished);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APausedRoundStandsStillUntilItResumesAndThenGoesOn()
    {
        Program.Boot();
        Program.Execute("tap");
        Program.Execute("wait 1");
        Transform car = Object.FindObjectOfType<Car>().transform;
        Vector3 paused = car.position;
        Program.Execute("pause");
        Program.Execute("wait 2");
        Program.Execute("resume");

        // Two seconds paused must not move the car at all.
        Assert.Equal(paused, car.position);
        Program.Execute("wait 0.2");
        // Within 0.2 s of resuming the car has climbed over a unit.
        Assert.True(car.position.y > paused.y + 1f);
        Assert.False(GameManager.Instance.IsFinished);
    }
}
