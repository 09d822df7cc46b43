/*
 * A popup variant that keeps the amount as a ulong, so large totals need no int conversion. Init
 * locks the collect button and starts a coroutine that counts the displayed number up from zero
 * over AnimTime with Helper.Lerp. The coroutine then writes the exact total and unlocks the
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the script of the Offline Earnings prefab
/// </summary>
public class PopupIdleOfflineEarnings : PopupOfflineEarnings
{
    private ulong rubyGained;

    public override void Init(ulong rubyAmount)
    {
        rubyGained = rubyAmount;

        collectButton.interactable = false;
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
        var animTime = AnimTime;
        ulong startValue = 0;
        ulong endValue = rubyGained;
        var timer = 0f;

        // The timer grows by TimeManager.DeltaTime each frame, so the last in-loop t can stop
        // short of 1. For example, with AnimTime 2 and 0.3 s frames, the last t is 0.9, which is
        // why the exact value is written after the loop.
        while (timer <= animTime)
        {
            var t = timer / animTime;
            var result = Helper.Lerp(startValue, endValue, t);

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
}
