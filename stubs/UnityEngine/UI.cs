// Stand-in for Unity's uGUI and IMGUI styles: texts, images, sliders, toggles, canvases and
// events keep their state and fire their listeners; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta = new Vector2(100f, 100f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        /// <summary>
        /// Only sizeDelta is set here, which matches Unity only when the anchors meet on that axis;
        /// with anchors apart Unity works sizeDelta out from the parent's size.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }

    public partial class Canvas : Behaviour { public float scaleFactor = 1f; }
    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
    public partial class CanvasRenderer : Component
    {
        /// <summary>
        /// The color is ignored in this stub; Unity's CanvasRenderer keeps it and tints what it
        /// draws with it.
        /// </summary>
        public void SetColor(Color c) { }
    }

    public partial class GUIStyleState { public Color textColor; }
    public partial class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public Font font;
        public GUIStyleState normal = new GUIStyleState();
    }
}

namespace UnityEngine.Events
{
    /// <summary>A listener hooked in a scene or prefab, as the inspector would hook it.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public partial class UnityEvent
    {
        /// <summary>Kept by Instantiate, with the targets pointing into the copy.</summary>
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) { listeners.Add(call); }
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }
        public void Invoke()
        {
            foreach (PersistentCall p in persistentCalls.ToArray())
                if (p.target != null) Engine.CallMethod(p.target, p.methodName, p.argument);
            foreach (Action a in listeners.ToArray()) a();
        }
    }

    public partial class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void Invoke(T value) { foreach (Action<T> a in listeners.ToArray()) a(value); }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class EventSystem : Behaviour
    {
        public static EventSystem current { get { return (EventSystem)Object.FindObjectOfType(typeof(EventSystem)); } }
        /// <summary>
        /// Does nothing here, unlike Unity, which records the selection and sends deselect and
        /// select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public partial class Text : Graphic
    {
        /// <summary>Told of each change of any Text's text; set by the start program.</summary>
        public static Action<Text, string> changed;
        string value = string.Empty;
        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? string.Empty;
                if (v == this.value) return;
                this.value = v;
                changed?.Invoke(this, v);
            }
        }
    }

    public partial class Image : Graphic { public Sprite sprite; }
    public partial class Shadow : Behaviour { public Color effectColor = new Color(0f, 0f, 0f, 0.5f); }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
    }

    public partial class Selectable : Behaviour
    {
        public enum Transition { None, ColorTint }
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors;
        public Graphic targetGraphic;
    }

    public partial class Slider : Selectable
    {
        public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Plain fields here, so changing a bound neither re-clamps value nor fires onValueChanged,
        /// as Unity's Slider does.
        /// </summary>
        public float minValue, maxValue = 1f;
        public bool wholeNumbers;
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public partial class Toggle : Selectable { public bool isOn; }
}
