// Stand-in for the Unity engine's UI, events, input and video player.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public delegate void UnityAction ();

    public class UnityEvent {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener (UnityAction call) { calls.Add(call); }
        public void Invoke () { foreach (UnityAction call in calls.ToArray()) call(); }

        // A listener on a cloned object calls the clone.
        internal UnityEvent Clone (Dictionary<object, object> map) {
            UnityEvent e = new UnityEvent();
            foreach (UnityAction call in calls) {
                e.calls.Add(call.Target != null && map.TryGetValue(call.Target, out object target) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method) : call);
            }
            return e;
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 delta;
    }
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag (PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag (PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag (PointerEventData eventData); }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RawImage : Behaviour {
        public Texture texture;
    }

    public class Text : Behaviour {
        public string text = "";
    }

    public class Button : Behaviour {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
        /// <summary>
        /// Any click fires here; Unity's Button answers only the left mouse button.
        /// </summary>
        public void OnPointerClick (PointerEventData eventData) {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class LayoutGroup : Behaviour {
        public RectOffset padding = new RectOffset();
    }
}

namespace UnityEngine.Video {
    public class VideoPlayer : Behaviour {
        Texture frame;
        public string url;
        // Once a url is set the player shows a blank frame.
        public Texture texture { get { return string.IsNullOrEmpty(url) ? null : frame ?? (frame = new Texture2D()); } }
    }
}

namespace UnityEngine.SceneManagement { }
