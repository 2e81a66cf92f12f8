// Stand-in for Unity's UI and TextMesh Pro components: the texts, slider and input field the game
// sets and reads. Not their code; nothing is drawn.
using UnityEngine;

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

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }

    public class TMP_InputField : Component
    {
        public string text = "";
    }
}
