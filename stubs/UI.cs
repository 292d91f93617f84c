// Stand-in for Unity's UI package (UnityEngine.UI) and UnityEvent; not the real engine. The
// widgets only hold their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Setting text raises no event here, unlike Unity's InputField, whose text setter fires
    /// onValueChanged.
    /// </summary>
    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg)
        {
            foreach (Action<T0> call in listeners.ToArray()) call(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour { }

    /// <summary>
    /// Unlike Unity's Button, this stub has no onClick event.
    /// </summary>
    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }

        private bool _isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A new value fires onValueChanged.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
