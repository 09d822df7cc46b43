using System;
using UnityEngine;

/// <summary>
/// One road level: its camera background, the colour of the point numbers, and the point count
/// after which the road moves on to this level.
/// </summary>
[Serializable]
public class RoadLevelDetails
{
    public Color BackgroundColor;
    public Color TextColor;
    public int PointToChange;
}
