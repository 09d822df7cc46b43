/*
 * Pooled floating counter that follows a drift and raises its displayed score while Step is called
 * each frame, then fades out and deactivates when EndDrifting is called. Init starts counting from
 * zero, and CleanUp restores full alpha for the next reuse.
 */
using System.Collections;
using GarnoNo;
using TMPro;
using UnityEngine;

public class DriftingPoint : PoolableObject
{
    [SerializeField]
    private TextMeshPro text;
    private bool isCounting;

    private float driftingValue;

    [SerializeField]
    float increaseValue = 1f;

    public override void CleanUp()
    {
        isCounting = false;
        OnAlphaChange(1);
    }

    public override void Init()
    {
        driftingValue = 0f;
        isCounting = true;
    }

    public void Step(Vector3 position)
    {
        if (isCounting)
        {
            
            // Only every fifth frame adds, scaled by 60, so at 60 fps with increaseValue 1 each
            // update adds about 1, roughly 12 per second.
            if ((Time.frameCount % 5) == 0)
            {
                driftingValue += Time.deltaTime * increaseValue * 60f;
                text.SetText(string.Format("{0:F1}",driftingValue));
            }

            transform.position = position;
        }
    }
    public void EndDrifting()
    {
        isCounting = false;

        iTween.Stop(gameObject);
        Hashtable fadeHash = new Hashtable();
        fadeHash.Add("from", text.color.a);
        fadeHash.Add("to", 0f);
        fadeHash.Add("time",0.5f);
        fadeHash.Add("easetype", iTween.EaseType.easeInSine);
        fadeHash.Add("onupdate", "OnAlphaChange");
        // Fades from the current alpha rather than from 1, so an interrupted fade has no jump.
        fadeHash.Add("oncomplete", "OnAnimationCompleted");

        iTween.ValueTo(gameObject,fadeHash);
    }

    void OnAlphaChange(float alpha)
    {
        text.color = text.color.ChangeAlpha(alpha);
    }

    void OnAnimationCompleted()
    {
        Deactivate();
    }
}
