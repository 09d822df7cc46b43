using UnityEngine;

namespace GarnoNo.iTweenSamples
{
    /// <summary>
    /// This demo shows you how to use Move
    /// </summary>
    public class MoveSample : MonoBehaviour
    {

        void Start()
        {
            // Moves two units along x and back forever with ping-pong looping, starting after a
            // tenth of a second.
            iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType","easeInOutExpo","loopType","pingPong","delay", .1));
        }
    }
}
