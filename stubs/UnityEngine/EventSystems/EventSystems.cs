// Stand-in for Unity's UnityEngine.EventSystems pointer events: sent by UnityEngine.Player's taps.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>
        /// Unity's PointerEventData has a public constructor taking an EventSystem.
        /// </summary>
        internal PointerEventData()
        {
        }

        public Vector2 delta { get; internal set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
