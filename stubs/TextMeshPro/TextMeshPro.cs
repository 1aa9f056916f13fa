// Stand-in for TextMeshPro (TMPro): the world and UI text components, holding their text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; }
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
