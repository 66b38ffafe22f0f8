// Stand-in for UnityEngine.EventSystems: UIBehaviour, pointer event data and the pointer handler interfaces.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only pressPosition is kept here, while Unity's PointerEventData also carries position,
        /// delta, button and more.
        /// </summary>
        public Vector2 pressPosition { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
