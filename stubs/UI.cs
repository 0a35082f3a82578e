// Stand-in for Unity's UI components (UnityEngine.UI): plain state, and the UnityEvent listeners a scene binds to buttons and toggles.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();
        public void AddListener(Action call) { calls.Add(call); }
        public List<string> Methods() => calls.ConvertAll(c => c.Method.Name);
        public void Invoke()
        {
            foreach (Action c in calls.ToArray())
            {
                Engine.Call(c);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        bool on = true;
        /// <summary>
        /// Unlike Unity's Toggle, whose onValueChanged passes the new bool, listeners here get no
        /// argument.
        /// </summary>
        public UnityEvent onValueChanged = new UnityEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke();
                }
            }
        }
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Unlike Unity's Slider, setting value here neither clamps it nor fires an event.
        /// </summary>
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
        public Vector2 velocity;
    }
}
