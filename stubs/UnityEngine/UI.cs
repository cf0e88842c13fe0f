/*
 * Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): widgets
 * keep their state; an EventSystem with an input module takes the host's pointer actions on a
 * named object and sends them to the first handler on it or up its parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (var c in m_Calls.ToList()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity keeps it in the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public Vector2 position { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }
        /// <summary>
        /// current is only ever set here. With no OnDisable override, a disabled system stays
        /// current, whereas Unity drops it from current when it is disabled.
        /// </summary>
        protected override void OnEnable() { current = this; }
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public abstract class PointerInputModule : BaseInputModule { }

    public class StandaloneInputModule : PointerInputModule
    {
        GameObject m_Focused, m_PressHandler;

        protected GameObject GetCurrentFocusedGameObject() { return m_Focused; }

        static GameObject HandlerOf<T>(GameObject target)
        {
            for (var t = target == null ? null : target.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => ((Behaviour)(object)h).isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static GameObject Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call)
        {
            var go = HandlerOf<T>(target);
            if (go != null)
                foreach (var h in go.GetComponents<T>())
                    if (((Behaviour)(object)h).isActiveAndEnabled) call(h, data);
            return go;
        }

        /// <summary>Takes this frame's pointer actions from Engine, as the player's touches.</summary>
        protected virtual void Update()
        {
            if (EventSystem.current == null || !EventSystem.current.isActiveAndEnabled) return;
            foreach (var action in Engine.s_Pointer)
            {
                var target = Engine.AllObjects().FirstOrDefault(g => g.name == action.Value && g.activeInHierarchy && HandlerOf<IEventSystemHandler>(g) != null);
                if (target == null) { Debug.Log("[Input] nothing to " + action.Key + " named " + action.Value); continue; }
                // position is never set, so handlers read a zero vector, whereas Unity fills in
                // the pointer's screen position.
                var data = new PointerEventData(EventSystem.current) { pointerEnter = target };
                switch (action.Key)
                {
                    case "click": Down(target, data); Up(target, data); break;
                    case "down": Down(target, data); break;
                    case "up": Up(target, data); break;
                    case "enter": Execute<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter(d)); break;
                    case "exit": Execute<IPointerExitHandler>(target, data, (h, d) => h.OnPointerExit(d)); break;
                    // Begin, drag and end arrive together without a press, whereas Unity starts a
                    // drag only after a press and movement past the drag threshold.
                    case "drag":
                        Execute<IBeginDragHandler>(target, data, (h, d) => h.OnBeginDrag(d));
                        Execute<IDragHandler>(target, data, (h, d) => h.OnDrag(d));
                        Execute<IEndDragHandler>(target, data, (h, d) => h.OnEndDrag(d));
                        break;
                }
            }
        }

        void Down(GameObject target, PointerEventData data)
        {
            m_Focused = target;
            m_PressHandler = Execute<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d)) ?? HandlerOf<IPointerClickHandler>(target);
        }

        void Up(GameObject target, PointerEventData data)
        {
            data.pointerPress = m_PressHandler;
            Execute<IPointerUpHandler>(m_PressHandler ?? target, data, (h, d) => h.OnPointerUp(d));
            var click = HandlerOf<IPointerClickHandler>(target);
            if (click != null && click == m_PressHandler) Execute<IPointerClickHandler>(click, data, (h, d) => h.OnPointerClick(d));
            m_PressHandler = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
    }

    public class VertexHelper
    {
        public void Clear() { }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        readonly List<UnityAction> m_DirtyVertsCallbacks = new List<UnityAction>();

        public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

        public void RegisterDirtyVerticesCallback(UnityAction action) { m_DirtyVertsCallbacks.Add(action); }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_DirtyVertsCallbacks.Remove(action); }
        public virtual void SetVerticesDirty()
        {
            foreach (var c in m_DirtyVertsCallbacks.ToList()) c();
            // Builds the mesh at once, whereas Unity marks the graphic and rebuilds it later,
            // before the canvas renders.
            if (isActiveAndEnabled) OnPopulateMesh(new VertexHelper());
        }
        /// <summary>No fade here: the canvas renderer takes the target colour at once.</summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            // useAlpha and ignoreTimeScale are ignored, so targetColor's alpha is taken as given,
            // whereas Unity keeps the current alpha when useAlpha is false.
            canvasRenderer.SetColor(targetColor);
        }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>
        /// A plain field with no clamp, whereas Unity's property clamps fillAmount to the range 0
        /// to 1.
        /// </summary>
        public float fillAmount = 1;
        /// <summary>
        /// Does nothing here; Unity sizes the rect to the sprite's pixels.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text
        {
            get { return m_Text; }
            set { if (m_Text != value) { m_Text = value ?? ""; SetVerticesDirty(); } }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f,
                };
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        /// <summary>Like the editor's default, the target is the graphic on the same object.</summary>
        protected override void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
        public override bool IsActive() { return base.IsActive() && interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>Only an active, interactable button passes the click on.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        Canvas ParentCanvas { get { return transform.parent == null ? null : transform.parent.gameObject.GetComponentInParent<Canvas>(); } }
        public bool isRootCanvas { get { return ParentCanvas == null; } }
        public Canvas rootCanvas { get { var p = ParentCanvas; return p == null ? this : p.rootCanvas; } }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class GraphicRaycaster : Behaviour
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects;
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
    }
}
