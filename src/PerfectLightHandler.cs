/*
 * Tweens this object's image color toward yellow on Light and back to the color captured in Start
 * on Dim, each over 0.5s and starting from the current color.
 */
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;

public class PerfectLightHandler : RGMonoBehaviour
{
    private Color initialColor;
    
    void Start()
    {
        initialColor = image.color;
    }

    public void Light()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", image.color,"to",Color.yellow,"time",0.5f,
            "easetype",iTween.EaseType.easeOutCirc,"onupdate","OnColorUpdate"));
    }

    public void Dim()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", image.color,"to",initialColor,"time",0.5f,
            "easetype",iTween.EaseType.easeOutCirc,"onupdate","OnColorUpdate"));
    }

    /// <summary>
    /// iTween calls this by name on every update of the ValueTo tweens above.
    /// </summary>
    void OnColorUpdate(Color col)
    {
        image.color = col;
    }
}
