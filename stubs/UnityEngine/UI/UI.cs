// Stand-in for the Unity engine: UnityEngine.UI. The components hold their state; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string mText = "";
        public virtual string text { get { return mText; } set { mText = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>What a tap does: an interactable, active button calls its listeners.</summary>
        public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
        /// <summary>
        /// Ignores eventData, so any pointer button presses; Unity's handler acts only on the left
        /// button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { Press(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        private bool mIsOn;
        private ToggleGroup mGroup;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group
        {
            get { return mGroup; }
            set { mGroup?.mToggles.Remove(this); mGroup = value; mGroup?.mToggles.Add(this); if (mIsOn) mGroup?.TurnOthersOff(this); }
        }
        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                if (mIsOn == value) return;
                if (!value && mGroup != null && !mGroup.allowSwitchOff && mGroup.ActiveToggles().All(t => t == this)) return;
                mIsOn = value;
                if (value) mGroup?.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> mToggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public IEnumerable<Toggle> ActiveToggles() { return mToggles.Where(t => t.isOn).ToList(); }
        internal void TurnOthersOff(Toggle on)
        {
            bool allow = allowSwitchOff; allowSwitchOff = true;
            foreach (Toggle t in mToggles.ToList()) if (t != on) t.isOn = false;
            allowSwitchOff = allow;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        private float mValue;
        /// <summary>
        /// Changing minValue or maxValue does not clamp value again here, unlike Unity, which does.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get { return mValue; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == mValue) return;
                mValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// Only holds the value; in Unity setting it also moves the content.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        private string mText = "";
        public string text
        {
            get { return mText; }
            set { string v = value ?? ""; if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit); if (v == mText) return; mText = v; onValueChanged.Invoke(v); }
        }
        public int characterLimit { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
    }
}
