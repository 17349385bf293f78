// Stand-in for Unity's events, uGUI components, pointer events and TextMeshPro's text components:
// they hold what the screen shows, and the player loop's typed commands click and type into them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Listeners wired in the scene; unlike runtime listeners they are copied with the object.</summary>
        internal readonly List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();

        internal UnityEventBase CopyWith(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent.AddRange(persistent.Select(p => ((Object)remap(p.target), p.method, remap(p.argument))));
            return copy;
        }

        protected void InvokePersistent(params object[] eventArguments)
        {
            foreach (var (target, method, argument) in persistent)
            {
                MethodInfo info = target.GetType().GetMethods().First(m => m.Name == method);
                object[] arguments = argument != null ? new[] { argument }
                    : info.GetParameters().Length == eventArguments.Length ? eventArguments : new object[0];
                info.Invoke(target, arguments);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent();
            listeners.ToList().ForEach(call => call());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            listeners.ToList().ForEach(call => call(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [field: SerializeField] public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] private bool m_IsOn;
        [field: SerializeField] public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        /// <summary>Raises onValueChanged when the value changes.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Text : MonoBehaviour
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        [field: SerializeField] public Sprite sprite { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        /// <summary>
        /// Setting text raises no event, as this stub has no onValueChanged, unlike TextMeshPro,
        /// where setting the text invokes onValueChanged.
        /// </summary>
        [field: SerializeField] public string text { get; set; } = "";
    }
}
