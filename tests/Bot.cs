using System;
using UnityEngine;

// Plays like a good player: holds as the car enters the lit pin's turn, lets go when it faces the turn's exit.
public static class Bot
{
    public static Car Car => UnityEngine.Object.FindObjectOfType<Car>();

    // Steps frames until the condition holds or the cap is reached; returns the condition.
    public static bool StepUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
            Host.Step();
        return condition();
    }

    // Plays until done holds with no rope on, letting go `early` degrees before each turn's exit heading; returns done.
    public static bool Play(Func<bool> done, float early = 0f, int maxFrames = 1800)
    {
        RoadFactory roads = RoadFactory.Instance;
        Car car = Car;
        bool holding = false;
        float last = -1f;
        for (int i = 0; i < maxFrames && (holding || car.HasActiveRopeConnection || !done()); i++)
        {
            RoadObject turn = roads.GetActiveRoad();
            if (!holding && turn != null && roads.LastEnteredRoad == turn && Vector2.Distance(car.transform.position, turn.transform.position) < 1f)
            {
                Host.PointerDown(new Vector2(Screen.width / 2f, Screen.height / 2f));
                holding = true;
                last = -1f;
            }
            else if (holding && car.HasActiveRopeConnection)
            {
                // The car lets go one frame after the pointer is up, so it is lifted while under 1.5 frames of turning remain.
                float angle = Vector2.Angle(car.transform.up, turn.GetEndPoint().up) - early;
                if (last >= 0f && angle < 1.5f * (last - angle))
                {
                    Host.PointerUp();
                    holding = false;
                }
                last = angle;
            }
            Host.Step();
        }
        return done();
    }
}
