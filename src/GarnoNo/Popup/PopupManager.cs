/*
 * Scene-wide singleton that shows popups under one parent with a scale-up animation and an
 * optional blur or dark backdrop, chosen by bgType. Show records each popup and hooks its OnClose,
 * so the backdrop is hidden once the last open popup closes. StartAnimation then activates,
 * parents and scales the popup after any delay, and fades the backdrop in. The fades run through
 * iTween ValueTo callbacks, which find the update methods on this object by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo.Popup
{
    public enum PopupBackgroundType
    {
        None,
        WithBlur,
        WithDarkBG
    }

    public class PopupManager : MonoSingleton<PopupManager>
    {
        [SerializeField] private Transform parent;
        [SerializeField] private RawImage blurImage;
        [SerializeField] private Image darkBackground;

        public PopupBackgroundType bgType;

        private List<PopupBase> activePopups;

        void Start()
        {

        }

        void Awake()
        {
            // Show adds to this list, so it must not be called before Awake has run.
            activePopups = new List<PopupBase>();
        }



        public void Show(PopupBase popup, float delay = 0)
        {
            // A popup is added at once, even when a delay postpones its appearance, so pending
            // popups also keep the backdrop open.
            activePopups.Add(popup);

            popup.OnClose += (PopupBase sender) =>
            {
                activePopups.Remove(sender);

                // bgType is read at close time, so the backdrop hidden is the one for the current
                // setting.
                if (activePopups.Count == 0)
                {
                    switch (bgType)
                    {
                        case PopupBackgroundType.None:
                            break;
                        case PopupBackgroundType.WithBlur:
                            blurImage.gameObject.SetActive(false);
                            break;
                        case PopupBackgroundType.WithDarkBG:
                            darkBackground.gameObject.SetActive(false);
                            break;
                    }
                }
            };


            StartCoroutine(StartAnimation(popup, delay));
        }

        IEnumerator StartAnimation(PopupBase popup, float delay)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            popup.gameObject.SetActive(true);
            // Passing false keeps local values, so the popup takes the parent's space before being
            // centred.
            popup.transform.SetParent(parent, false);
            popup.transform.localPosition = Vector3.zero;
            // The popup grows from 0.001 to full scale over 0.25 s, with easeOutBack overshooting
            // slightly before settling.
            popup.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

            var animationDuration = 0.25f;
            // Any earlier tween on the popup is stopped, so it cannot fight this scale tween.
            iTween.Stop(popup.gameObject);
            iTween.ScaleTo(
                popup.gameObject,
                iTween.Hash(
                "scale",
                Vector3.one,
                "time",
                animationDuration,
                "islocal",
                true,
                "easetype",
                iTween.EaseType.easeOutBack
                )
            );

            switch (bgType)
            {
                case PopupBackgroundType.None:
                    break;
                case PopupBackgroundType.WithBlur:
                    ShowBlur(animationDuration);
                    break;
                case PopupBackgroundType.WithDarkBG:
                    ShowDarkBackground(animationDuration);
                    break;
            }
        }

        void ShowDarkBackground(float duration)
        {
            // An already visible backdrop is left alone, so a second popup does not restart its
            // fade.
            if (darkBackground.gameObject.activeInHierarchy)
            {
                return;
            }
            // Both backdrop fades run on this manager's object, so stopping it clears either fade
            // still in progress.
            iTween.Stop(this.gameObject);
            darkBackground.gameObject.SetActive(true);

            darkBackground.color = darkBackground.color.ChangeAlpha(0);
            // Alpha rises from 0 to 200/255, about 0.78. iTween calls OnBackgroundColorUpdate by
            // its name, so renaming that method stops the fade.
            iTween.ValueTo(this.gameObject,
                iTween.Hash(
                    "from", 0f,
                    "time", duration,
                    "to", 200f / 255f * 1f,
                    "onupdate", "OnBackgroundColorUpdate"
                )
            );
        }

        void OnBackgroundColorUpdate(float val)
        {
            darkBackground.color = darkBackground.color.ChangeAlpha(val);
        }

        void ShowBlur(float duration)
        {
            if (blurImage.gameObject.activeInHierarchy)
            {
                return;
            }
            iTween.Stop(this.gameObject);
            blurImage.gameObject.SetActive(true);
            blurImage.color = blurImage.color.ChangeAlpha(0);
            // The tween starts from the current colour with alpha 0 and ends at opaque grey
            // 178/255, about 0.70, so it also tints the blur's RGB.
            iTween.ValueTo(this.gameObject,
                iTween.Hash(
                    "from", blurImage.color,
                    "time", duration,
                    "to", new Color(178f / 255f, 178f / 255f, 178f / 255f, 1f),
                    "onupdate", "OnBlurColorUpdate"
                )
            );
        }

        void OnBlurColorUpdate(Color value)
        {
            blurImage.color = value;
        }
    }
}
