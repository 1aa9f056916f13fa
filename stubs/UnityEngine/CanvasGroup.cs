// Stand-in for Unity's UnityEngine.CanvasGroup: plain headless replacement (nothing is drawn; taps read interactable).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}
