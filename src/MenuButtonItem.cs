/*
 * Slides one menu button horizontally on and off screen and shows or hides its notification badge.
 * Show and Hide tween the anchored x from its current value to 0 or to destX, keeping y the same,
 * and apply each step through OnMoveButton. Both first stop any tween running on the object, so a
 * new slide replaces one already in progress.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonItem : RGMonoBehaviour {
    [SerializeField] private GameObject notificationIcon;

    public void Show(float delay)
    {
        iTween.Stop(gameObject);
        // "onupdate" names OnMoveButton as a string, so that method's name and its Vector2
        // parameter must stay in step with this call.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", rectTransform.anchoredPosition,
            "to", new Vector2(0, rectTransform.anchoredPosition.y),
            "time", 0.2f,
            "delay", delay,
            "easetype", iTween.EaseType.easeOutBack,
            "islocal", true,
            "onupdate", "OnMoveButton"
            ));
    }

    public void ShowNotification()
    {
        if (notificationIcon == null)
            return;
        notificationIcon.SetActive(true);
        iTween.Stop(notificationIcon);
        // The badge is made visible and then scaled up to full size. Stopping earlier tweens first
        // keeps a pending hide or scale from fighting this one.
        iTween.ScaleTo(notificationIcon, iTween.Hash(
            "scale", Vector3.one, 
            "time", 0.25f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutBack));
    }

    public void HideNotification()
    {
        if (notificationIcon == null)
            return;
        iTween.Stop(notificationIcon);
        notificationIcon.SetActive(false);
    }

    public void Hide(float delay, float destX)
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", rectTransform.anchoredPosition,
            "to", new Vector2(destX, rectTransform.anchoredPosition.y),
            "time", 0.2f,
            "delay", delay,
            "easetype", iTween.EaseType.easeInBack,
            "islocal", true,
            "onupdate", "OnMoveButton"
            ));
    }

    void OnMoveButton(Vector2 position)
    {
        rectTransform.anchoredPosition = position;
    }

    /// <summary>
    /// Both methods only toggle interactable on the Button component on this same object.
    /// </summary>
    public void DisableButton()
    {
        GetComponent<Button>().interactable = false;
    }

    public void EnableButton()
    {
        GetComponent<Button>().interactable = true;
    }
}
