// Stand-in for the iOS haptic feedback plugin (GarnoNo.Haptic.iOSHapticFeedback): prints each trigger unless disabled; the switch is kept in PlayerPrefs.
using UnityEngine;

namespace GarnoNo.Haptic
{
    public class iOSHapticFeedback
    {
        public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Failure }

        public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

        public bool IsDisabled
        {
            get { return PlayerPrefs.GetInt("HapticDisabled", 0) == 1; }
            set { PlayerPrefs.SetInt("HapticDisabled", value ? 1 : 0); }
        }

        public void Trigger(iOSFeedbackType type)
        {
            if (!IsDisabled)
                Debug.Log("Haptic " + type);
        }
    }
}
