// Stand-in for Unity's UI (UnityEngine.UI): Text, Image, Button with its onClick listeners and
// CanvasScaler; they hold their state so that the player can show it and tap the buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class CanvasScaler : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class Button : Behaviour
    {
        /// <summary>The listeners wired in the scene: a target and the name of one of its methods.</summary>
        public class ButtonClickedEvent
        {
            internal readonly List<(Object target, string method)> calls = new List<(Object, string)>();

            public void AddListener(Object target, string method) => calls.Add((target, method));

            public void Invoke()
            {
                foreach (var (target, method) in calls.ToList())
                    target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)
                        .Invoke(target, null);
            }
        }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();
        public Image image => GetComponent<Image>() ?? gameObject.AddComponent<Image>();

        internal override void AfterClone(Func<Object, Object> remap)
        {
            var copy = new ButtonClickedEvent();
            foreach (var (target, method) in onClick.calls) copy.AddListener(remap(target), method);
            onClick = copy;
        }
    }
}
