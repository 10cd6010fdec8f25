// Stand-in for the Unity UI package (UnityEngine.UI): text, images, buttons, input fields, effects, scroll and layout components that hold plain values. Not Unity's code; written for this project's scripts.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Shadow : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 velocity { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : Behaviour
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
