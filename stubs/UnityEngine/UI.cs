// Stand-in for Unity's UI, event system, scene manager and TextMesh Pro: only what the game's scripts
// call, plus the events the start wires (clicks, value changes, select and deselect).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>The nearest shown Canvas above, else null.</summary>
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Canvas>() is Canvas c && c.enabled) return c;
                return null;
            }
        }
    }

    public class Text : Graphic
    {
        string value = string.Empty;
        public Font font { get; set; }
        public string text
        {
            get => value;
            set { if (value != this.value) { this.value = value; Engine.Print(name, "\"" + value + "\""); } }
        }
    }

    public class Image : Graphic
    {
        Sprite picture;
        float fill = 1f;
        public Sprite sprite
        {
            get => picture;
            set { if (value != picture) { picture = value; Engine.Print(name, "sprite " + (value?.name ?? "none")); } }
        }
        public float fillAmount
        {
            get => fill;
            set { if (value != fill) { fill = value; Engine.Print(name, "fill " + value.ToString("0.##", CultureInfo.InvariantCulture)); } }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>Raised when the focus comes to or leaves the object.</summary>
        public Action onSelect, onDeselect;
        public void Select() => EventSystem.SetSelected(this);
    }

    public struct ColorBlock { public Color normalColor; }

    public class Button : Selectable
    {
        public ColorBlock colors { get; set; }
        public Action onClick;
    }

    public class ToggleGroup : Object
    {
        internal readonly List<Toggle> Toggles = new List<Toggle>();
    }

    public class Toggle : Selectable
    {
        bool on;
        public Action onValueChanged;
        ToggleGroup inGroup;

        public ToggleGroup group
        {
            get => inGroup;
            set { inGroup?.Toggles.Remove(this); inGroup = value; value?.Toggles.Add(this); }
        }

        /// <summary>Raises the value-change handler only when the value changes; in a group, the
        /// others are turned off first.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (value == on) return;
                if (value && inGroup != null)
                    foreach (var other in inGroup.Toggles.Where(t => t != this)) other.isOn = false;
                on = value;
                Engine.Print(name, value ? "on" : "off");
                if (onValueChanged != null) Engine.Guard(onValueChanged);
            }
        }
    }

    public class InputField : Selectable
    {
        string value = string.Empty;
        public Action onValueChanged;

        public string text
        {
            get => value;
            set
            {
                if (value == this.value) return;
                this.value = value;
                Engine.Print(name, "text \"" + (name.Contains("Password") ? new string('*', value.Length) : value) + "\"");
                if (onValueChanged != null) Engine.Guard(onValueChanged);
            }
        }

        /// <summary>True from the frame after the field got the focus.</summary>
        public bool isFocused => EventSystem.FocusedThisFrame == this;
        public void ActivateInputField() => Select();
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A static class with no instance in this stub, whereas in Unity the EventSystem is a
    /// component reached through EventSystem.current.
    /// </summary>
    public static class EventSystem
    {
        internal static UI.Selectable Selected { get; private set; }
        internal static UI.Selectable FocusedThisFrame { get; private set; }

        internal static void SetSelected(UI.Selectable selectable)
        {
            if (selectable == Selected) return;
            var previous = Selected;
            Selected = selectable;
            if (previous?.onDeselect != null) Engine.Guard(previous.onDeselect);
            if (selectable is UI.InputField) Engine.Print(selectable.name, "focused");
            if (selectable?.onSelect != null) Engine.Guard(selectable.onSelect);
        }

        internal static void BeginFrame() => FocusedThisFrame = Selected;
        internal static void Forget(GameObject go)
        {
            if (Selected?.gameObject == go) Selected = null;
            if (FocusedThisFrame?.gameObject == go) FocusedThisFrame = null;
        }
        internal static void Clear() { Selected = null; FocusedThisFrame = null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The switch waits until allowSceneActivation is true, then happens at the end of
        /// that frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => new AsyncOperation(sceneName);
    }
}

namespace UnityEngine.Networking
{
    // The scripts only name this namespace in a using directive.
    internal static class Marker { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        /// <summary>
        /// Only SetText can change the text in this stub, unlike TextMesh Pro, where the text
        /// property can be set directly.
        /// </summary>
        public string text { get; private set; } = string.Empty;
        public void SetText(string sourceText)
        {
            text = sourceText;
            UnityEngine.Engine.Print((transform.parent ?? transform).name, "label \"" + sourceText + "\"");
        }
    }
}
