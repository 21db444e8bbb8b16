// Stand-in for the Unity engine: the UI components that the scripts and the host use. They hold
// what a player would see and pick; the host does what a click or an edit would.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public FontStyle fontStyle;
        public Color color = new Color(0, 0, 0);

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
        public List<OptionData> options = new List<OptionData>();

        public class OptionData
        {
            public string text;
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                this.options.Add(new OptionData { text = option });
            }
        }
    }

    public static class LayoutUtility
    {
        // A Text's preferred width: a fixed width for each character of its text.
        public static float GetPreferredWidth(RectTransform rect)
        {
            return rect.GetComponent<Text>().text.Length * 8;
        }
    }
}
