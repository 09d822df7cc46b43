/*
 * An input field that hides its placeholder while selected and shows it again when deselected, in
 * each case after the base InputField handling has run. Both steps do nothing when no placeholder
 * is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GarnoNo
{
    public class RGInputField : InputField
    {
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            HandleOnSelect();
        }

        private void HandleOnSelect()
        {
            if (placeholder != null)
            {
                // Only the placeholder component is disabled, so deselection can turn it back on
                // unchanged.
                placeholder.enabled = false;
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            HandleOnDeselect();
        }

        private void HandleOnDeselect()
        {
            if (placeholder != null)
            {
                placeholder.enabled = true;
            }
        }
    }
}
