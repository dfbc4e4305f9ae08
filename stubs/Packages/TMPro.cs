// Stand-in for TextMesh Pro (TMPro): text components keep their text and colour; nothing is drawn.
namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
