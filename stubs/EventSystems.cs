// Stand-in for Unity's event system: the pointer data and drag handler interfaces.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Carries no pointer fields here, unlike Unity's.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
