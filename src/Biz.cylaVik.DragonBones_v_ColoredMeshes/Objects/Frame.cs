/*
 * Base timeline frame: start position, length and an optional action name.
 */
namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
    public class Frame
    {
        public float Position { get; set; }
        public float Duration { get; set; }
        public string Action { get; set; }
    }
}
