// Stand-in for TextMeshPro (TMPro): text components that keep their text and colour; Host.ScreenText shows them.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TMP_InputField : Component
    {
        public string text = "";
    }
}
