// Stand-in for UnityEngine.UI.Toggle and ToggleGroup. Setting isOn raises onValueChanged when the
// value changes; a left click flips it while active and interactable. In a group, turning one
// toggle on turns the others off (each raising its event), and unless the group allows switching
// off, the last toggle that is on stays on. The group's Start turns its first toggle on when none is.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        ToggleGroup m_Group;

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.m_Toggles.Remove(this);
                m_Group = value;
                if (m_Group == null || !IsActive()) return;
                m_Group.Register(this);
                if (m_IsOn) m_Group.NotifyToggleOn(this, true);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // The group's own active state is not checked here, unlike Unity, which also requires
            // the ToggleGroup to be active and enabled before it applies the group rules.
            if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null) m_Group.Register(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_Group != null) m_Group.m_Toggles.Remove(this);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal void Register(Toggle t)
        {
            if (!m_Toggles.Contains(t)) m_Toggles.Add(t);
        }

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            // A toggle missing from this group's list passes without a check in this stub, unlike
            // Unity, which throws an ArgumentException for it.
            foreach (Toggle t in m_Toggles.ToList())
                if (t != toggle) t.Set(false, sendCallback);
        }

        protected override void Start()
        {
            List<Toggle> on = ActiveToggles().ToList();
            if (on.Count > 1)
                foreach (Toggle t in on.Skip(1)) t.Set(false, true);
            else if (on.Count == 0 && !allowSwitchOff && m_Toggles.Count > 0) m_Toggles[0].isOn = true;
        }

        public bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);

        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.Where(t => t.isOn);

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in m_Toggles.ToList()) t.Set(false, sendCallback);
            allowSwitchOff = old;
        }
    }
}
