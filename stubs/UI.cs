// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems) and TextMesh Pro (TMPro): each element
// holds what it shows, and its ToString is how the example's screen listing prints it. Setting a value fires no event.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override string ToString() => $"image {sprite} {color}";
    }

    public class Slider : Component
    {
        public float value;
        public override string ToString() => $"slider {value:0.###}";
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Only so that the namespace exists: the scripts use none of its members.</summary>
    public class EventSystem : Component { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public override string ToString() => $"\"{text}\"";
    }

    public class TMP_InputField : Component
    {
        public string text = "";
        public override string ToString() => $"[{text}]";
    }

    public class TMP_Dropdown : Component
    {
        public int value;
        public override string ToString() => $"dropdown {value}";
    }
}
