// Stand-in for Unity's UI (UnityEngine.UI): an Image keeps its sprite, a Text its text.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
