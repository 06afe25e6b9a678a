// Stand-in for Unity's UnityEngine.UI: InputField and Text hold their text; Button has onClick
// for the start's screens.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(call => call());
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
