// Stand-in for Unity's UI, EventSystems and Events: only the members the game's scripts call.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsDestroyed() => this == null;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class Image : UIBehaviour
    {
        /// <summary>
        /// Starts as default(Color), all zero, here; Unity's Graphic starts white.
        /// </summary>
        public Color color;
        public float fillAmount = 1;
    }

    public class Button : UIBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
