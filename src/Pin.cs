/*
 * Controls a hinge pin's look and joint link. Enable and Disable tween the sprite color between
 * white and a dimmed, desaturated tone, and RopeConnected plays an elastic scale bounce.
 * AttachToJoint and DetachFromJoint set or clear the hinge's connected body. Each tween is named,
 * so starting a new one stops the previous one of the same kind.
 */
using UnityEngine;
using GarnoNo;

public class Pin : RGMonoBehaviour
{
    [SerializeField] private HingeJoint2D pinJoint;

    private void Start()
    {
        Disable();
    }

    public void Enable()
    {
        ChangeColor(Color.white, iTween.EaseType.easeInSine);
    }
    
    public void Disable()
    {
        // Keeps the current hue but sets saturation to 0.2 and value to 0.5, giving a greyed
        // version of the pin's color.
        ColorHSV hsv = new ColorHSV(spriteRenderer.color);
        hsv.v = 0.5f;
        hsv.s = 0.2f;
        ChangeColor(hsv, iTween.EaseType.easeOutSine);
    }

    private void ChangeColor(Color color, iTween.EaseType easeType = iTween.EaseType.easeInSine)
    {
        iTween.StopByName(gameObject,"PinHighlightAnim");
        iTween.ValueTo(gameObject, new System.Collections.Hashtable()
        {
            {"name", "PinHighlightAnim"},
            {"from", spriteRenderer.color},
            {"to", color},
            {"time", 0.12f},
            {"easetype", easeType},
            {"onUpdate", "UpdateColor"}
        });
    }

    private void UpdateColor(Color newColor)
    {
        spriteRenderer.color = newColor;
    }

    public void RopeConnected()
    {
        iTween.StopByName(gameObject,"PinConnectionAnimation");
        // The pin jumps to 1.2x and springs back to 1 over 1s. Only x and y are tweened, so z
        // stays at 1.2.
        gameObject.transform.localScale = Vector3.one * 1.2f;
        iTween.ScaleTo(gameObject, new System.Collections.Hashtable
        {
            {"name", "PinConnectionAnimation"},
            {"x", 1f},
            {"y", 1f},
            {"time", 1f},
            {"easetype", iTween.EaseType.easeOutElastic}
        });
    }

    public void AttachToJoint(Rigidbody2D carBody)
    {
        pinJoint.connectedBody = carBody;
    }

    public void DetachFromJoint()
    {
        pinJoint.connectedBody = null;
    }
}
