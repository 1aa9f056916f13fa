/*
 * Immutable rectangle of one sub-texture inside an atlas, as read from the atlas JSON: x, y, width
 * and height.
 */
namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Textures
{
    public class TextureData
    {
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }

        public TextureData(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
