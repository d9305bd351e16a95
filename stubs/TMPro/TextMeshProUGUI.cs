// Stand-in for TextMesh Pro (TMPro): a text component that holds its text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.MaskableGraphic
    {
        private string mText = "";
        public string text { get { return mText; } set { mText = value ?? ""; } }
    }
}
