// Stand-in for UnityEngine.UI.Dropdown: the options list and the chosen index. Setting value keeps
// it within the options, shows the chosen option in captionText / captionImage and raises
// onValueChanged when it changes. A click opens the option list as the engine names it: a child
// "Dropdown List" with one toggle "Item N: TEXT" per option (the chosen one on); choosing an item
// sets value and closes the list, and a second click on the dropdown closes it too.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        Text m_CaptionText;
        Image m_CaptionImage;
        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public int value
        {
            get => m_Value;
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData shown = m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (m_CaptionText != null) m_CaptionText.text = shown?.text ?? "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = shown?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        protected override void Start() => RefreshShownValue();

        [NonSerialized] GameObject m_List;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            if (m_List != null) Hide();
            else Show();
        }

        public void Show()
        {
            // Unity's Show also returns early when the dropdown is inactive or not interactable.
            // This stub checks that only in OnPointerClick, so a direct Show call opens the list
            // anyway.
            if (m_List != null) return;
            m_List = new GameObject("Dropdown List", false, true);
            m_List.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                var item = new GameObject("Item " + i + ": " + m_Options[i].text, false, true);
                item.transform.SetParent(m_List.transform, false);
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                item.AddComponent<Text>().text = m_Options[i].text;
                toggle.onValueChanged.AddListener(on =>
                {
                    value = index;
                    Hide();
                });
            }
        }

        public void Hide()
        {
            if (m_List == null) return;
            // Unity fades the list out and destroys it after a short delay, and also uses a
            // full-screen blocker that closes the list on a click outside it; this stub destroys
            // the list at once and has no blocker.
            Destroy(m_List);
            m_List = null;
        }
    }
}
