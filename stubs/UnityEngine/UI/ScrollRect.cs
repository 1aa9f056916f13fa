// Stand-in for Unity's UnityEngine.UI.ScrollRect and LayoutElement: plain headless replacements (no layout, no dragging).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        Vector2 _normalizedPosition;
        Vector2 _reportedPosition;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public Vector2 velocity { get; set; }
        public UnityEvent<Vector2> onValueChanged { get; set; } = new UnityEvent<Vector2>();

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { _normalizedPosition.x = value; }
        }

        void OnEnable()
        {
            _reportedPosition = _normalizedPosition;
        }

        // As in Unity, a moved position is reported once per frame, after the updates.
        void LateUpdate()
        {
            if (_normalizedPosition != _reportedPosition)
            {
                _reportedPosition = _normalizedPosition;
                onValueChanged.Invoke(_normalizedPosition);
            }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth { get; set; } = -1;
    }
}
