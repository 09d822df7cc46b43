using UnityEngine;

namespace GarnoNo.iTweenSamples
{
    /// <summary>
    /// This demo shows you how to use Rotate
    /// </summary>
    public class RotateSample : MonoBehaviour
    {

        void Start()
        {
            // RotateBy amounts are fractions of a full turn, so .25 swings a quarter turn and back
            // after a 0.4 second delay.
            iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType","easeInOutBack","loopType","pingPong","delay", .4));
        }
    }
}
