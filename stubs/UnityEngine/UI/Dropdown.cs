// Stand-in for the Unity engine's Dropdown (UnityEngine.UI): a working option list and selected index.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public List<OptionData> options { get; set; } = new List<OptionData>();
        /// <summary>
        /// Any int is kept unclamped and no change event fires in this stub, unlike Unity, which
        /// clamps to the option range and raises onValueChanged.
        /// </summary>
        public int value { get; set; }

        public void ClearOptions()
        {
            options.Clear();
            value = 0;
        }

        public void AddOptions(List<string> options)
        {
            foreach (var option in options)
            {
                this.options.Add(new OptionData(option));
            }
        }

        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }
    }
}
