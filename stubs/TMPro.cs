// Stand-in for TextMesh Pro (TMPro), which can't be had here. Only the members that the scripts in
// src/ and the example host call: texts keep their strings, and the dropdown and input field call
// their listeners when their value changes. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;

        public void SetText(string sourceText, bool syncTextInputBox = true)
        {
            text = sourceText;
        }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        private int current;

        // -1 is no selection.
        public int value
        {
            get { return current; }
            set
            {
                value = Math.Max(-1, Math.Min(value, options.Count - 1));
                if (value == current)
                    return;

                current = value;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class TMP_InputField : MonoBehaviour
    {
        public TMP_InputValidator inputValidator;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        private string current = "";

        public string text
        {
            get { return current; }
            set
            {
                if (value == current)
                    return;

                current = value;
                onValueChanged.Invoke(current);
            }
        }
    }

    // Checks each typed character; it changes text and pos itself, and returns char 0 to reject.
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
