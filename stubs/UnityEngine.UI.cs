// Stand-in for Unity's UI, not Unity itself: Text, Image and Toggle hold their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public Color color;
        public string text;
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Toggle : Component
    {
        bool value = true;
        public readonly ToggleEvent onValueChanged = new ToggleEvent();

        // A new value runs the listeners, as a click or a script's change does in Unity.
        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent
        {
            readonly List<Action<bool>> listeners = new List<Action<bool>>();

            public void AddListener(Action<bool> listener) => listeners.Add(listener);

            public void Invoke(bool value)
            {
                foreach (Action<bool> listener in listeners)
                    listener(value);
            }
        }
    }
}
