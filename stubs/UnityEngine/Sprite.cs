// Stand-in for Unity's UnityEngine.Sprite: plain headless replacement (nothing is drawn).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture == null ? "" : texture.name };
        }
    }
}
