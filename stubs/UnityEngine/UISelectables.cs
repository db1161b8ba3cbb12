// Stand-in for Unity's engine: UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, InputField), clicked and typed into by the host.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // A control the player can use: interactable, and blocked by a CanvasGroup above it that is not.
    [RequireComponent(typeof(RectTransform))]
    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Active, interactable (with every CanvasGroup above it) and reachable by the pointer.
        internal bool AcceptsPointer() =>
            IsActive() && m_Interactable && CanvasGroup.AllowsInteraction(gameObject) && CanvasGroup.AllowsRaycast(gameObject);

        // As Unity's ExecuteEvents does: an exception in a listener is logged, and input goes on.
        internal static void Guard(Action call)
        {
            try { call(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != InputButton.Left || !AcceptsPointer()) return;
            Guard(() => m_OnClick.Invoke());
        }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // Setting isOn sends onValueChanged when the value changes (a group may keep it on).
        public bool isOn { get => m_IsOn; set => Set(value); }

        void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            if (m_IsOn != value && value == false) return;  // the group kept it on: nothing changed
            onValueChanged.Invoke(m_IsOn);
        }

        protected virtual void OnEnable() { if (m_Group != null) m_Group.Register(this); }
        protected virtual void OnDisable() { if (m_Group != null) m_Group.Unregister(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != InputButton.Left || !AcceptsPointer()) return;
            Guard(() => isOn = !isOn);
        }
    }

    // At most one toggle of the group is on; with allowSwitchOff off, one always is.
    public partial class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        internal bool AnyTogglesOn() => toggles.Exists(t => t != null && t.isOn);
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != on && t != null && t.isOn) t.isOn = false;
        }
    }

    public partial class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get => m_FillRect; set { m_FillRect = value; UpdateFill(); } }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Clamped to [minValue, maxValue]; a change sends onValueChanged and moves the fill.
        public virtual float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
                if (m_Value == v) return;
                m_Value = v;
                UpdateFill();
                m_OnValueChanged.Invoke(v);
            }
        }

        // Like Unity: a Filled fill image gets fillAmount, otherwise the fill rect's right anchor moves.
        void UpdateFill()
        {
            if (m_FillRect == null) return;
            float n = Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
            Image fill = m_FillRect.GetComponent<Image>();
            if (fill != null && fill.type == Image.Type.Filled) fill.fillAmount = n;
            else m_FillRect.anchorMax = new Vector2(n, m_FillRect.anchorMax.y);
        }
    }

    // A text field. A press focuses it (the whole text selected, as Unity's onFocusSelectAll); the host types
    // through EngineHost.TypeText, which replaces the text character by character and ends the edit.
    public partial class InputField : Selectable, IPointerDownHandler, IPointerClickHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool focused;

        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public bool isFocused => focused;

        // 0 means no limit; setting a limit cuts the text to it.
        public int characterLimit
        {
            get => m_CharacterLimit;
            set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); }
        }

        // Set from code: cut to characterLimit; a change sends onValueChanged.
        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Focus();
        public virtual void OnPointerClick(PointerEventData eventData) => Focus();

        void Focus()
        {
            if (focused || !AcceptsPointer()) return;
            focused = true;
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        protected virtual void OnDisable() => focused = false;

        // The player types `typed` into the focused field: the selected text is replaced, each character passes
        // characterLimit and onValidateInput ('\0' drops it), then the edit ends with onEndEdit.
        internal void TypeFromHost(string typed)
        {
            if (!focused) return;
            if (m_Text.Length > 0) Selectable.Guard(() => { m_Text = ""; m_OnValueChanged.Invoke(m_Text); });
            foreach (char ch in typed ?? "")
            {
                if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) break;
                char c = ch;
                if (onValidateInput != null) c = onValidateInput(m_Text, m_Text.Length, c);
                if (c == '\0') continue;
                m_Text += c;
                Selectable.Guard(() => m_OnValueChanged.Invoke(m_Text));
            }
            focused = false;
            Selectable.Guard(() => m_OnEndEdit.Invoke(m_Text));
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Host: the player taps the InputField on target (or its first one below), types text (replacing what
        // it showed) and ends the edit. Returns false when there is no active, focusable field there.
        public static bool TypeText(GameObject target, string text)
        {
            if (target == null || !target.activeInHierarchy) return false;
            UI.InputField field = target.GetComponent<UI.InputField>() ?? target.GetComponentInChildren<UI.InputField>();
            if (field == null) { Debug.LogWarning("No InputField on " + target.name); return false; }
            Tap(field.gameObject);
            if (!field.isFocused) return false;
            OnMainThread(() => field.TypeFromHost(text));
            Step();
            return true;
        }
    }
}
