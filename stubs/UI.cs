// Stand-in for the engine's UI (UnityEngine.UI: Graphic, Image, Text, Button; UnityEngine.Events;
// UnityEngine.EventSystems: EventTrigger, EventSystem) and TextMesh Pro (TMPro). Texts, images and
// colours hold what the scripts set; a button's click is invoked by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    /// <summary>Listeners added in code, plus the designer's calls (a target and a method name),
    /// which a copied object points at the copy.</summary>
    [Serializable]
    public class UnityEventBase
    {
        public List<Object> persistentTargets = new List<Object>();
        public List<string> persistentMethods = new List<string>();
        public void AddPersistentListener(Object target, string method) { persistentTargets.Add(target); persistentMethods.Add(method); }
        protected void InvokePersistent()
        {
            for (int i = 0; i < persistentTargets.Count; i++)
                if (persistentTargets[i] is Component c && c) Engine.Call(c, persistentMethods[i]);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners;
        public void AddListener(UnityAction a) => (listeners ??= new List<UnityAction>()).Add(a);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in (listeners ?? new List<UnityAction>()).ToList()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T>> listeners;
        /// <summary>
        /// This stub's UnityEvent&lt;T&gt; has no Invoke, so its listeners and persistent calls are
        /// never run. Unity's UnityEvent&lt;T&gt; calls them on Invoke.
        /// </summary>
        public void AddListener(UnityAction<T> a) => (listeners ??= new List<UnityAction<T>>()).Add(a);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material = new Material();
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>A tap: the click runs when the button is active and interactable.</summary>
        public bool Click()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, Select }

    public class EventTrigger : Behaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject;
        /// <summary>
        /// Only stores the object. Unity's EventSystem also sends deselect and select events to the
        /// old and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject g) => currentSelectedGameObject = g;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public void SetText(string t) => text = t;
    }
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder;
    }
    public class TextMeshProUGUI : TMP_Text { }
}
