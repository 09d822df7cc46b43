/*
 * Serializable inspector values for a two-step movement: after a delay, a spread phase with
 * direction, time, speed range and easing, then a move phase with its own time and easing.
 */
using System;
using UnityEngine;

namespace GarnoNo.RubyFlow
{
    [Serializable]
    public class TwoStepMovementSettings
    {
        public float Delay;
        public Vector2 SpreadDirection;
        public float SpreadTime = 1f;
        public float SpreadMinSpeed = 25f;
        public float SpreadMaxSpeed = 100f;
        public iTween.EaseType SpreadEaseType;


        public float MoveTime = 1f;
        public iTween.EaseType MoveEaseType;
    }
}
