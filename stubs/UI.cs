// A plain stand-in for the Unity engine's UI, not the engine itself: only the members the game's
// scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        /// <summary>
        /// Colours start as zero here, which is transparent black, for both Text and Image, while
        /// Unity's UI graphics start white.
        /// </summary>
        public Color color;
        public int fontSize;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);
            public void RemoveAllListeners() => listeners.Clear();

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }
    }
}
