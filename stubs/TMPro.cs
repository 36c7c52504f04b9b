// Stand-in for TextMesh Pro's TextMeshProUGUI: a Graphic that holds its text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}
