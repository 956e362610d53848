// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Dropdown. Its options and chosen
// value are kept; setting value raises onValueChanged when it changes, and the caption shows the chosen option.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }

            public OptionData(string text) { this.text = text; }

            public OptionData(Sprite image) { this.image = image; }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        protected Dropdown() { }

        /// <summary>Shows the chosen option's text; the child "Label" where none was set, as the default dropdown has.</summary>
        public Text captionText
        {
            get
            {
                if (m_CaptionText == null)
                    m_CaptionText = transform.Find("Label").GetComponent<Text>();
                return m_CaptionText;
            }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public Image captionImage
        {
            get { return m_CaptionImage; }
            set
            {
                m_CaptionImage = value;
                RefreshShownValue();
            }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>The chosen index. A set is ignored while there are no options; else it is clamped to them.</summary>
        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            // An index outside the options shows an empty caption here, whereas Unity clamps it
            // into range: with value 4 after the options shrink to two, Unity shows the second
            // option and this stub shows nothing.
            OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            Text caption = captionText;
            if (caption != null)
                caption.text = data != null && data.text != null ? data.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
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
            foreach (string s in options)
                m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (Sprite s in options)
                m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
