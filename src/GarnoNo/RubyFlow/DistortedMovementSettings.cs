/*
 * Serializable, inspector-tunable values for a distorted movement: direction, magnitude, fade
 * time, delay and speed.
 */
using System;
using UnityEngine;

namespace GarnoNo.RubyFlow
{
    [Serializable]
    public class DistortedMovementSettings
    {
        public Vector2 DistortionDirection;
        public float DistortionMagnitude = 1f;
        public float DistortionFadeTime = 1f;
        public float Delay;
        public float Speed = 1000f;
    }
}
