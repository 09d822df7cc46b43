/*
 * Popup shown by the offline-earnings handler. Init locks the collect button and counts the
 * displayed amount up from zero over AnimTime before unlocking it. Tapping collect plays a light
 * haptic and invokes OnButtonTap, which the handler wires to its CollectPressed. The popup then
 * either closes at once, or hides its content, scatters pooled ruby pieces and closes after one
 * second.
 */
using System.Collections;
using GarnoNo;
using GarnoNo.Haptic;
using GarnoNo.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupOfflineEarnings : PopupBase
{
    [SerializeField] protected GameObject content;
    [SerializeField] protected TextMeshProUGUI amountText;
    [SerializeField] protected Button collectButton;

    public UnityAction OnButtonTap;
    public float AnimTime;
    public bool WillSpawnRubies;
    public bool WillAbbrivate;

    private int rubyGained;

    public virtual void Init(ulong rubyAmount)
    {
        // Convert.ToInt32 throws OverflowException for amounts above 2,147,483,647.
        rubyGained = System.Convert.ToInt32(rubyAmount);
        collectButton.interactable = false;
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
        var animTime = AnimTime;
        int startValue = 0;
        int endValue = rubyGained;
        var timer = 0f;

        while (timer <= animTime)
        {
            var t = timer / animTime;
            // The count is interpolated in float and rounded. Floats lose whole-number precision
            // above about 16.7 million, so large in-between values are approximate, while the
            // final value written after the loop is exact.
            var result = Mathf.RoundToInt(Mathf.Lerp(startValue, endValue, t));

            if (WillAbbrivate)
            {
                amountText.text = result.AbbrivateNum();
            }
            else
            {
                amountText.text = result.ToString();
            }

            timer += TimeManager.DeltaTime;
            yield return null;
        }

        if (WillAbbrivate)
        {
            amountText.text = endValue.AbbrivateNum();
        }
        else
        {
            amountText.text = endValue.ToString();
        }

        collectButton.interactable = true;
    }

    public void OnCollectButtonTap()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        if (OnButtonTap != null)
        {
            OnButtonTap();
        }

        if (WillSpawnRubies)
        {
            content.SetActive(false);
            SpawnRubies();
        }
        // The one-second delay keeps the popup alive while the pieces fly. The pieces are parented
        // to the popup's parent, so destroying the popup does not take them with it.
        Close(WillSpawnRubies ? 1 : 0);
    }

    public void SpawnRubies()
    {
        // The integer Random.Range excludes its maximum, so 40 to 49 pieces are spawned.
        var rubiesToSpawn = Random.Range(40, 50);
        for (int i = 0; i < rubiesToSpawn; i++)
        {
            var rubyPiece = ObjectPooler.Instance.GetPooledObject<UIRubyPiece>();
            rubyPiece.transform.SetParent(transform.parent);
            rubyPiece.StartAnimation();
        }
    }
}
