// Stand-in for the Unity engine: UnityEngine.UI. The components hold their state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour { }
    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic { }
    public class Image : MaskableGraphic { }
    public class Selectable : UIBehaviour { }
    public class Button : Selectable { }
    public class Toggle : Selectable { }
    public class ToggleGroup : UIBehaviour { }
    public class Slider : Selectable { }
    public class ScrollRect : UIBehaviour { }
    public class InputField : Selectable { }
    public class LayoutElement : UIBehaviour { }
}
