using GarnoNo;
using UnityEngine;

/// <summary>
/// Shows the road level's colour as the camera's background.
/// </summary>
public class BackgroundHandler : MonoBehaviour
{
    [SerializeField] private Camera targetCamera;
    [SerializeField] private float animationTime = 1f;

    public void ChangeBackgroundColor(Color color, bool animate)
    {
        if (!animate)
        {
            targetCamera.backgroundColor = color;
            return;
        }

        // Tweens from the current background colour. iTween calls OnColorUpdate by name every
        // frame, so that method's name must stay as written.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", targetCamera.backgroundColor,
            "to", color,
            "time", animationTime,
            "easetype", iTween.EaseType.easeInOutSine,
            "onupdate", "OnColorUpdate"));
    }

    private void OnColorUpdate(Color color)
    {
        targetCamera.backgroundColor = color;
    }
}
