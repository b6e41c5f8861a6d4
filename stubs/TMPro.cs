// Stand-in for TextMeshPro (TMPro): only the member that the game's scripts use.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public float fontSize { get; set; }
    }
}
