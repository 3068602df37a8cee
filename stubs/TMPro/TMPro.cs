// Stand-in for TextMesh Pro: text components holding their text, size, colour and alignment.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Center
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text;
        public float fontSize = 36;
        public Color color = Color.white;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
