/*
 * A pooled UI ruby piece. StartAnimation gives it a random position, scale, tilt, upward impulse
 * and spin, and FixedUpdate returns it to the pool once its local y drops below -640.
 */
using System;
using GarnoNo;
using UnityEngine;


public class UIRubyPiece : PoolableObject
{
    public override void CleanUp()
    {
    }

    public override void Init()
    {
    }

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        if (transform.localPosition.y < -640)
        {
            Deactivate();
        }
    }

    public void StartAnimation()
    {
        // The two-argument Vector3 sets z to 0.
        transform.localPosition = new Vector3(UnityEngine.Random.Range(-300, 300), UnityEngine.Random.Range(-300, 200));

        var scale = UnityEngine.Random.Range(0.5f, 1f);
        transform.localScale = new Vector3(scale, scale);

        transform.rotation = Quaternion.Euler(0,0,UnityEngine.Random.Range(-45f,45f));

        // The integer ranges exclude their maximum, so x is 0 to 199 with a random sign, since
        // Range(0, 2) yields 0 or 1. The y value is 50 to 599, and the spin is -100 to 99.
        var xPower = UnityEngine.Random.Range(0, 200) * (UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1);
        var yPower = UnityEngine.Random.Range(50, 600);
        rigidbody2d.AddForce(new Vector2(xPower, yPower));
        rigidbody2d.angularVelocity = UnityEngine.Random.Range(-100, 100);
    }
}
