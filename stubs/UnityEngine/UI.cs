// Stand-in for Unity's uGUI: CanvasGroup, UnityEngine.EventSystems (EventSystem, selection) and UnityEngine.UI (graphics, buttons, scroll views); no drawing or ray casting.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Setting interactable or blocksRaycasts here only stores the flag; with no ray casting,
    /// nothing in this stub reads them.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        // The first enabled event system on an active object (Unity sets it when one is enabled).
        public static EventSystem current
        {
            get { return Array.Find(FindObjectsOfType<EventSystem>(), e => e.enabled); }
        }

        private GameObject selected;


        // There is no UI ray casting, so the pointer is never over UI.
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == this.selected)
                return;
            var eventData = new BaseEventData(this);
            if (this.selected != null)
                foreach (IDeselectHandler handler in Handlers<IDeselectHandler>(this.selected))
                    handler.OnDeselect(eventData);
            this.selected = selected;
            if (selected != null)
                foreach (ISelectHandler handler in Handlers<ISelectHandler>(selected))
                    handler.OnSelect(eventData);
        }

        // Like Unity's ExecuteEvents: components of the object, skipping disabled behaviours.
        private static List<T> Handlers<T>(GameObject go)
        {
            var handlers = new List<T>();
            foreach (Component component in go.GetComponents<Component>())
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                    handlers.Add(handler);
            return handlers;
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        public virtual void Select()
        {
            EventSystem.current?.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Empty, so selecting never changes the target graphic's look, unlike Unity's Selectable,
        /// which moves to its selected state.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class InputField : Selectable
    {
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private string m_Text = "";

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // 0 shows the content's left/bottom end, 1 its right/top end; the content moves by its size times the value.
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                m_NormalizedPosition = value;
                m_Content.anchoredPosition = new Vector2(-value.x * m_Content.sizeDelta.x, (1f - value.y) * m_Content.sizeDelta.y);
                // Raised at once on every set, even when the value is unchanged; Unity raises it
                // from LateUpdate, only when the view has moved.
                m_OnValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }

        // Layout is not computed.
        public virtual void Rebuild(CanvasUpdate executing) { }
    }

    public static class LayoutRebuilder
    {
        // Layout is not computed.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
