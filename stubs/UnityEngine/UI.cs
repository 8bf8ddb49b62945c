// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): state only, clicks come from the player loop.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public sealed class Text : Graphic
    {
        public string text = "";
    }

    public sealed class Button : Behaviour
    {
        public sealed class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // Each copy gets its own event with no listeners.
        internal override Component Copy() { return new Button { enabled = enabled }; }
    }

    public sealed class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}
