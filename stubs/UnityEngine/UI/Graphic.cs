// Stand-in for Unity's UnityEngine.UI.Graphic, Text and Image: plain headless replacements (nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public Rect GetPixelAdjustedRect()
        {
            // No pixel snapping, unlike Unity on a pixel-perfect canvas.
            var rectTransform = transform as RectTransform;
            return rectTransform == null ? new Rect() : rectTransform.rect;
        }

        // Unity rebuilds a graphic's mesh once it is enabled; here the mesh is built and dropped.
        void OnEnable()
        {
            OnPopulateMesh(new VertexHelper());
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
