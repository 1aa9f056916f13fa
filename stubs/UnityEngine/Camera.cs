// Stand-in for Unity's UnityEngine.Screen and Camera: an orthographic camera without rendering.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                // Unity's Camera.main takes the first enabled camera tagged MainCamera; this stub
                // returns the first active, enabled camera whatever its tag.
                foreach (var b in Engine.behaviours)
                {
                    var camera = b as Camera;
                    if (camera != null && !camera.destroyed && camera.isActiveAndEnabled)
                        return camera;
                }
                return null;
            }
        }

        public int pixelHeight { get { return Screen.height; } }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }
}
