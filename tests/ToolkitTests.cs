using System.Linq;
using UnityEngine;
using Xunit;

// The toolkit's parts that the game does not place, driven through the toolkit example.
public class ToolkitTests
{
    [Fact]
    public void OfflineEarningsCountUpReachCollectAndReturnTheRubiesWhileAShortAbsenceSkipsThePopup()
    {
        Host.Reset();
        ToolkitExample.PopupRig();
        var earned = ToolkitExample.OfflineEarnings();
        var shortAbsence = ToolkitExample.ShortAbsence();
        string idleShown = ToolkitExample.IdleEarnings();

        // Two hours away capped at 3600 s, 5 rubies a second.
        Assert.Equal(3600UL * 5, earned.calculated);
        Assert.Equal("18000", earned.shown);
        Assert.Equal(earned.calculated, earned.collected);
        Assert.InRange(earned.spawned, 40, 49);
        Assert.Equal(0, earned.activeAfter);
        // One minute away, below the 300 s minimum.
        Assert.Equal(60UL * 5, shortAbsence.shortTerm);
        Assert.False(shortAbsence.popupShown);
        // 3000 s at 500 a second, abbreviated.
        Assert.Equal("1.5M", idleShown);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AJoystickDragReadsThroughInputManagerAndEasesToZeroOnRelease()
    {
        Host.Reset();
        var (held, easing) = ToolkitExample.Joystick();

        // 30 px right of the press, movement range 50.
        Assert.Equal(0.6f, held.x, 4);
        Assert.Equal(0f, held.y);
        Assert.True(easing.Zip(easing.Skip(1), (a, b) => b < a).All(falling => falling));
        Assert.Equal(0f, easing.Last());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheInputFieldHidesItsPlaceholderWhileSelected()
    {
        Host.Reset();
        var (onSelect, onDeselect) = ToolkitExample.InputField();

        Assert.False(onSelect);
        Assert.True(onDeselect);
    }

    [Fact]
    public void TheITweenSamplesMoveAndRotateOutAndBack()
    {
        Host.Reset();
        var samples = ToolkitExample.Samples();

        // Samples every 0.3 s: the move (delay 0.1) is back at 2.1 s, the rotation (delay 0.4) at 2.4 s.
        Assert.InRange(samples.Max(s => s.x), 1.95f, 2.01f);
        Assert.InRange(samples[6].x, -0.01f, 0.01f);
        Assert.InRange(samples.Max(s => s.angle), 85f, 100f);
        Assert.InRange(samples[7].angle, -1f, 1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheWeightedPickChoosesEachIndexAsOftenAsItsWeightAndNeverAZeroWeight()
    {
        Host.Reset();
        int[] wins = new int[3];
        for (int i = 0; i < 2000; i++) wins[GarnoNo.Helper.GetPriorityRandomIndex(0, 1, 1)]++;

        Assert.Equal(0, wins[0]);
        Assert.InRange(wins[1], 900, 1100);
    }
}
