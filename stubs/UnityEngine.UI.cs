// Stand-in for the Unity UI package (UnityEngine.UI): text, images, buttons, input fields, effects, scroll and layout components that hold plain values. Not Unity's code; written for this project's scripts.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Shadow : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }

    public class ScrollRect : Behaviour
    {
        public Vector2 velocity { get; set; }
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
    }

    public abstract class LayoutGroup : Behaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
