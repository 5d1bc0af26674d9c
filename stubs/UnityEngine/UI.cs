// Stand-in for Unity's UI widgets: a Text's string and a Slider's value.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float value;
    }
}
