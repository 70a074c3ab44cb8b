// Stand-in for Unity's UnityEngine.Events and UnityEngine.UI (not the real engine): UnityEvent, Button, Text, Image.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Runtime listeners are not serialized, so an instantiated copy starts with none.
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Text : MonoBehaviour
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }
}
