/*
 * Works out how many rubies were earned while the app was closed and sends the amount either to a
 * short-term callback or to a popup. The last-seen UTC time is stored in PlayerPrefs on quit or
 * through SetTimestamp, and it is read back lazily once. ShowOfflineEarnings measures the seconds
 * since then, caps them at the configured maximum, multiplies by the rate and passes the product
 * through any modify callback. Callers should set the rate and limits and attach callbacks through
 * the chained Add and Set methods before calling ShowOfflineEarnings. On the popup path, the
 * amount is held until the popup's button calls CollectPressed.
 */
using System;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GarnoNo
{
    public class OfflineEarningsHandler : MonoBehaviour
    {
        /// <summary>
        /// Both values are kept as decimal strings, because PlayerPrefs has no 64-bit type and a
        /// string holds the full ulong and file-time range.
        /// </summary>
        private static readonly string TimestampKey = "Timestamp";
        private static readonly string AccruedEarningsKey = "AccruedEarnings";

        /// <summary>
        /// Inside this class the bare name UnityAction means this bool-returning delegate, while
        /// UnityAction&lt;ulong&gt; still resolves to UnityEngine.Events because it has a different
        /// arity.
        /// </summary>
        public delegate bool UnityAction();
        public delegate ulong UnityAction_ulong(ulong value);

        [SerializeField] private Image RubyPosition;
        [SerializeField] private PopupOfflineEarnings offlineEarningsPopUpTemplate;
        [SerializeField] private float AnimTime = 2.0f;

        private CanvasGroup _cg;
        private bool isTimestampLoaded;
        private DateTime timestamp;
        private bool isAccruedEarningsLoaded;
        private ulong accruedEarnings;
        private ulong rubiesToCollect;
        /// <summary>
        /// This stays 0 until SetMaximumSecondsAllowed is called, and elapsedSeconds is capped by
        /// it, so until then every calculation yields zero rubies.
        /// </summary>
        private ulong maximumSecondsAllowed;
        private ulong rubiesPerSecond;
        private ulong minimumSecondsToShowPanel;

        private UnityAction<ulong> OnCollectButtonPress;
        private UnityAction<ulong> OnCalculationFinish;
        private UnityAction<ulong> OnShortTermEarnings;

        private UnityAction ShortTermOverride;
        private UnityAction_ulong CalculationModify;

        public DateTime Timestamp
        {
            get
            {
                // The stored value is read only once. If the key is absent, the current time is
                // the default, so a first launch counts zero elapsed seconds. A stored string that
                // is not a number makes Convert.ToInt64 throw.
                if (isTimestampLoaded == false)
                {
                    long longVal;
                    string stringVal = PlayerPrefs.GetString(TimestampKey, DateTime.UtcNow.ToFileTimeUtc().ToString());
                    longVal = Convert.ToInt64(stringVal);
                    isTimestampLoaded = true;
                    timestamp = DateTime.FromFileTimeUtc(longVal);
                }

                return timestamp;
            }
            set
            {
                // The value is written to PlayerPrefs at once. The loaded flag is not touched, so
                // a later first get rereads this same stored value.
                PlayerPrefs.SetString(TimestampKey, value.ToFileTimeUtc().ToString());
                timestamp = value;
            }
        }

        public ulong AccruedEarnings
        {
            get
            {
                // Loaded once with a default of "0".
                if (isAccruedEarningsLoaded == false)
                {
                    isAccruedEarningsLoaded = true;
                    string strAccruedEarnings = PlayerPrefs.GetString(AccruedEarningsKey, "0");
                    accruedEarnings = Convert.ToUInt64(strAccruedEarnings);
                }

                return accruedEarnings;
            }
            set
            {
                accruedEarnings = value < 0 ? 0 : value;
                // Persisted immediately on every set.
                PlayerPrefs.SetString(AccruedEarningsKey, accruedEarnings.ToString());
            }
        }

        ulong elapsedSeconds
        {
            // A negative span, such as when the clock was moved back, gives 0, and fractions are
            // truncated. For example, a timestamp 3 hours old is 10800 s, and with a maximum of
            // 7200 this returns 7200.
            get
            {
                var initialTimestamp = Timestamp;
                var currentTimestamp = DateTime.UtcNow;
                TimeSpan elapsedTime = currentTimestamp.Subtract(initialTimestamp);

                var totalSeconds = elapsedTime.TotalSeconds;
                var seconds = totalSeconds > 0 ? (ulong)totalSeconds : 0;
                seconds = seconds > maximumSecondsAllowed ? maximumSecondsAllowed : seconds;
                return seconds;
            }
        }

        private CanvasGroup cg => _cg ?? (_cg = this.GetComponent<CanvasGroup>());

        /// <summary>
        /// Each Add method uses +=, so callbacks accumulate rather than replace each other, and it
        /// returns this so calls can be chained.
        /// </summary>
        public OfflineEarningsHandler AddOnCollectButtonPress(UnityAction<ulong> callback)
        {
            OnCollectButtonPress += callback;
            return this;
        }

        public OfflineEarningsHandler AddOnShortTermEarnings(UnityAction<ulong> callback)
        {
            OnShortTermEarnings += callback;
            return this;
        }

        public OfflineEarningsHandler AddOnCalculationFinish(UnityAction<ulong> callback)
        {
            OnCalculationFinish += callback;
            return this;
        }

        /// <summary>
        /// If several overrides are attached, invoking the multicast delegate returns only the last
        /// one's result.
        /// </summary>
        public OfflineEarningsHandler AddShortTermOverride(UnityAction callback)
        {
            ShortTermOverride += callback;
            return this;
        }

        public OfflineEarningsHandler AddCalculationModify(UnityAction_ulong callback)
        {
            CalculationModify += callback;
            return this;
        }

        public OfflineEarningsHandler SetMaximumSecondsAllowed(ulong seconds)
        {
            maximumSecondsAllowed = seconds;
            return this;
        }

        public OfflineEarningsHandler SetRubiesPerSecond(ulong rps)
        {
            rubiesPerSecond = rps;
            return this;
        }

        public OfflineEarningsHandler SetMinimumSecondsToShowPanel(ulong seconds)
        {
            minimumSecondsToShowPanel = seconds;
            return this;
        }

        public Transform GetRubyTransform()
        {
            return RubyPosition.transform;
        }

        public void ShowOfflineEarnings()
        {
            var seconds = elapsedSeconds;
            var resultantRubies = CalculateEarnings(seconds);

            // OnCalculationFinish gets the amount on both paths, before the choice between the
            // short-term callback and the popup is made.
            if (OnCalculationFinish != null)
            {
                OnCalculationFinish(resultantRubies);
            }
            else
            {
                Debug.Log("OnCalculationFinish not assigned!");
            }

            //no need to show popup
            if (seconds < minimumSecondsToShowPanel || (ShortTermOverride != null && ShortTermOverride()))
            {
                // The short-term path is reached when elapsed seconds are under the minimum, or
                // when the override returns true. Because of short-circuiting, the override is not
                // invoked when the time is already below the minimum. A minimum of 0 sends every
                // call to the popup unless the override says otherwise.
                if (OnShortTermEarnings != null)
                {
                    OnShortTermEarnings(resultantRubies);
                }
                else
                {
                    Debug.LogWarning("OnShortTermEarnings not assigned!");
                }
            }
            else
            {
                // The amount is kept in a field so that CollectPressed, called later from the
                // popup's button, reports this same value. Init runs after Show has queued the
                // popup's appearance.
                rubiesToCollect = resultantRubies;
                PopupOfflineEarnings popup = Instantiate(offlineEarningsPopUpTemplate);
                popup.OnButtonTap += CollectPressed;
                popup.AnimTime = AnimTime;
                PopupManager.Instance.Show(popup);
                popup.Init(rubiesToCollect);
            }
        }

        private ulong CalculateEarnings(ulong seconds)
        {
            // For example, 5 rubies per second over 7200 s gives 36000 before the modifier. The
            // ulong multiply wraps on overflow in the default unchecked context.
            ulong resultantRubies = rubiesPerSecond * seconds;
            if (CalculationModify != null)
            {
                resultantRubies = CalculationModify(resultantRubies);
            }

            return resultantRubies;
        }

        public void CollectPressed()
        {
            // Reports the amount from the most recent popup-path ShowOfflineEarnings call, or 0 if
            // there has been none.
            if (OnCollectButtonPress != null)
            {
                OnCollectButtonPress(rubiesToCollect);
            }
            else
            {
                Debug.LogWarning("OnCollectButtonPress not assigned!");
            }
        }

        void OnApplicationQuit()
        {
            // Saving the quit time here is what the next launch's elapsedSeconds measures from.
            SetTimestamp();
        }

        public void SetTimestamp()
        {
            Timestamp = DateTime.UtcNow;
        }
    }
}
