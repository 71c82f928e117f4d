// Stand-in for UnityEngine.UI (Text, Image, Button, Toggle, ToggleGroup, Slider, ScrollRect) and
// the engine's CanvasGroup. Nothing is drawn: the host reads the texts and sends clicks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Interactable, and not inside a CanvasGroup that blocks interaction.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Unlike Unity, which stops climbing at a CanvasGroup with ignoreParentGroups set,
            // this stub checks every ancestor.
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleGroup group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Setting a new value tells the group and then the listeners, as the engine does.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                // In Unity, a group that disallows switching off keeps its last toggle on, but
                // this stub lets any toggle turn off.
                if (on == value) return;
                on = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }

        /// <summary>A click: switches the toggle over.</summary>
        public void Click() => isOn = !isOn;
    }

    public class ToggleGroup : Behaviour
    {
        IEnumerable<Toggle> Members => Engine.Objects.Select(o => o.GetComponent<Toggle>()).Where(t => t != null && t.group == this);
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Members.Where(t => t != toggle).ToList()) other.isOn = false;
        }
        public void SetAllTogglesOff() { foreach (Toggle t in Members.ToList()) t.isOn = false; }
        public bool AnyTogglesOn() => Members.Any(t => t.isOn);
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Unlike Unity's Slider, this value is not clamped to a range and setting it fires no
        /// onValueChanged.
        /// </summary>
        public float value { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
