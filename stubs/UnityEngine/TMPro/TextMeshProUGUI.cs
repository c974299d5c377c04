// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI: the text and colour of a UI label.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;

        public void SetText(string sourceText) => text = sourceText;
    }
}
