// Stand-in for UnityEngine.EventSystems: the pointer event data and the handler interfaces that
// scripts implement. There is no event system here; SceneInput calls the handlers directly.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    // Built without an event system (the engine's constructor takes one).
    public class PointerEventData : BaseEventData { }
}
