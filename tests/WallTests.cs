using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Populate shuffles the colours in place: colors[0] then fills the slots from 0 and the last
/// colour the slots up to 99. The ball sits at angle 0, so a wall turned by r meets it at slot
/// -r / 3.6, both probes 0.853 degrees either side of it.
/// </summary>
public sealed class WallTests : IDisposable {
    private static readonly Color RED = Parameters.COLORS[0];
    private static readonly Color BLUE = Parameters.COLORS[2];

    public WallTests() {
        PlayerPrefs.DeleteAll();
        Neuron.GetCurrentRun().perfectsInARow = 0;
    }

    public void Dispose() {
        Wall.KillAll();
    }

    private static Wall Ring(Color[] colors, bool spin, float rotation) {
        Wall wall = Recyclable<Wall>.Get();
        wall.SetZ(1f);
        wall.Populate(colors, colors[0], spin, true);
        wall.transform.eulerAngles = new Vector3(0f, 0f, rotation);
        return wall;
    }

    [Fact]
    public void AColorBumpTurnsTheBallAndIsPassed() {
        Wall wall = Recyclable<Wall>.Get();
        wall.SetZ(1f);
        wall.Populate(null, RED, false, false);
        Neuron.ColorChanged(BLUE);

        Assert.Equal(Wall.CollisionType.Hole, wall.Collides(1f, false));
        Assert.Equal(RED, Ball.GetSystemColor());
    }

    [Fact]
    public void AStillRingStopsAnotherColourAndBreaksTheBallsForTheLevelsPoints() {
        BaseDataPerfs.Instance.setCurLevel(2);
        Color[] colors = { RED, BLUE };
        Wall wall = Ring(colors, false, 0f);
        Neuron.ColorChanged(colors[1]);

        Assert.Equal(Wall.CollisionType.NotThereYet, wall.Collides(0.65f, false));
        Assert.Equal(Wall.CollisionType.WrongColor, wall.Collides(1f, false));

        Neuron.ColorChanged(colors[0]);
        int score = Neuron.GetCurrentRun().score;
        Assert.Equal(Wall.CollisionType.RightColor, wall.Collides(1f, false));
        Assert.Equal(score + 3, Neuron.GetCurrentRun().score);
    }

    [Fact]
    public void GodModeBreaksAnotherColour() {
        Color[] colors = { RED, BLUE };
        Wall wall = Ring(colors, false, 0f);
        Neuron.ColorChanged(colors[1]);

        Assert.Equal(Wall.CollisionType.RightColor, wall.Collides(1f, true));
    }

    [Fact]
    public void AStillRingOfOneColourBreaksOnItsColour() {
        Wall wall = Ring(new[] { RED }, false, 0f);
        Neuron.ColorChanged(RED);

        Assert.Equal(Wall.CollisionType.RightColor, wall.Collides(1f, false));
    }

    [Fact]
    public void ASpinningRingIsPassedInAGap() {
        // One colour spins in slots 0 to 49; slot 75 is a gap.
        Wall wall = Ring(new[] { RED }, true, 90f);
        Neuron.ColorChanged(BLUE);

        Assert.Equal(Wall.CollisionType.Hole, wall.Collides(1f, false));
    }

    [Fact]
    public void ProbesOnABoundaryToAnotherColourStopTheBall() {
        // Turned by 1.8 degrees the probes fall in slots 99 and 0.
        Color[] colors = { RED, BLUE };
        Wall wall = Ring(colors, false, 1.8f);
        Neuron.ColorChanged(colors[1]);

        Assert.Equal(Wall.CollisionType.WrongColor, wall.Collides(1f, false));
    }

    [Fact]
    public void HitsOnTheStarsSpanArePerfectAndTheThirdInARowIsFever() {
        TextWriter console = Console.Out;
        StringWriter shown = new StringWriter();
        Console.SetOut(shown);
        Neuron.ColorChanged(RED);
        int score = Neuron.GetCurrentRun().score;

        for(int i = 0; i < 3; ++i) {
            // The star sits beside the wall, under its parent: turning the parent by the angle
            // Populate returns brings the star and the middle of the dominant span to the ball.
            Transform tower = new GameObject("Tower").transform;
            Wall wall = Recyclable<Wall>.Get();
            wall.SetZ(1f);
            wall.transform.SetParent(tower);
            float angle = wall.Populate(new[] { RED, BLUE }, RED, false, false);
            tower.eulerAngles = new Vector3(0f, 0f, -angle);
            Assert.Equal(Wall.CollisionType.RightColor, wall.Collides(1f, false));
        }
        Console.SetOut(console);

        Assert.Equal(3, Neuron.GetCurrentRun().perfectsInARow);
        Assert.Equal(score + 2 + 2 + 3, Neuron.GetCurrentRun().score);
        Assert.Contains("FEVER +3", shown.ToString());
    }
}
