// Stand-in for the Unity engine: uGUI (UnityEngine.UI, EventSystems, Events, RectTransform, Canvas): keeps state, draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition = Vector2.zero;
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        // Local rect around the pivot; a RectTransform without a RectTransform parent is a root canvas: the screen.
        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }

        RectTransform ParentRect { get { return parent as RectTransform; } }

        float RootScale()
        {
            Canvas c = GetComponent<Canvas>();
            return c != null && c.scaleFactor > 0f ? c.scaleFactor : 1f;
        }

        Vector2 Size()
        {
            RectTransform p = ParentRect;
            if (p == null) { float sf = RootScale(); return new Vector2(Screen.width / sf, Screen.height / sf); }
            Rect pr = p.rect;
            return new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x,
                               pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
        }

        // Maps local coordinates to screen pixels (origin bottom left): screen = offset + scale * local. Rotation is ignored.
        void ToScreen(out Vector2 offset, out Vector2 scale)
        {
            RectTransform p = ParentRect;
            if (p == null)
            {
                float sf = RootScale();
                offset = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                scale = new Vector2(sf, sf);
                return;
            }
            p.ToScreen(out Vector2 po, out Vector2 ps);
            Rect pr = p.rect;
            // The pivot's place in the parent: the anchor reference point plus anchoredPosition.
            float x = pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x) + m_AnchoredPosition.x;
            float y = pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y) + m_AnchoredPosition.y;
            Vector3 ls = localScale;
            offset = new Vector2(po.x + ps.x * x, po.y + ps.y * y);
            scale = new Vector2(ps.x * ls.x, ps.y * ls.y);
        }

        internal Rect ScreenRect()
        {
            ToScreen(out Vector2 o, out Vector2 s);
            Rect r = rect;
            float x0 = o.x + s.x * r.x, x1 = o.x + s.x * (r.x + r.width);
            float y0 = o.y + s.y * r.y, y1 = o.y + s.y * (r.y + r.height);
            return new Rect(Math.Min(x0, x1), Math.Min(y0, y1), Math.Abs(x1 - x0), Math.Abs(y1 - y0));
        }
    }

    public class Canvas : Behaviour
    {
        float m_ScaleFactor = 1f;
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        bool m_Interactable = true;
        bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }

        // True when every enabled group from t up to the root passes the test.
        internal static bool AllAllow(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !test(g)) return false;
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        protected List<UnityAction> m_Calls = new List<UnityAction>(); // protected: Instantiate copies it into the clone's event

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        // Listeners added or removed by a listener take effect from the next Invoke.
        public void Invoke() { foreach (UnityAction c in m_Calls.ToArray()) c(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        float m_FadeAlpha = 1f; // the canvas renderer's alpha, which CrossFadeAlpha tweens
        Coroutine m_Fade;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (m_Fade != null) StopCoroutine(m_Fade);
            m_Fade = null;
            if (duration <= 0f || !isActiveAndEnabled) { m_FadeAlpha = alpha; return; }
            m_Fade = StartCoroutine(Fade(alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(float to, float duration, bool unscaled)
        {
            float from = m_FadeAlpha;
            for (float t = 0f; t < duration; )
            {
                t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                m_FadeAlpha = Mathf.Lerp(from, to, t / duration);
                yield return null;
            }
            m_Fade = null;
        }

        // A raycast at screenPoint stops here: an enabled raycast target whose rect holds the point, under a
        // canvas, with every canvas above it enabled and no CanvasGroup above it that lets raycasts through.
        internal bool CatchesPointer(Vector2 screenPoint)
        {
            return ReachableByPointer() && rectTransform != null && rectTransform.ScreenRect().Contains(screenPoint);
        }

        internal bool ReachableByPointer()
        {
            if (!m_RaycastTarget || !isActiveAndEnabled) return false;
            bool underCanvas = false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Canvas c in t.GetComponents<Canvas>())
                {
                    if (!c.enabled) return false;
                    underCanvas = true;
                }
            return underCanvas && CanvasGroup.AllAllow(transform, g => g.blocksRaycasts);
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // A scene sets the target graphic to the selectable's own Graphic; an unset one is taken from there.
        public Graphic targetGraphic
        {
            get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.AllAllow(transform, g => g.interactable); }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // Host hook (not Unity's public API): a user's click on the button. It fires onClick only when a pointer could
        // click it: active and enabled, interactable (CanvasGroups above included), and a raycast target graphic of
        // the button or its children under an enabled canvas that no CanvasGroup lets raycasts through. Returns
        // whether it fired.
        public bool Press()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return false;
            bool reachable = false;
            foreach (Graphic g in GetComponentsInChildren<Graphic>())
                if (g.ReachableByPointer()) { reachable = true; break; }
            if (!reachable) return false;
            // As the event system's dispatch does, a throwing listener is logged, not passed on.
            try { m_OnClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        // Only kept: the content is not moved.
        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { m_NormalizedPosition = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        // The last enabled EventSystem.
        public static EventSystem current { get { return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null; } }

        protected virtual void OnEnable() { s_Enabled.Remove(this); s_Enabled.Add(this); }
        protected virtual void OnDisable() { s_Enabled.Remove(this); }

        // Whether the mouse (Input.mousePosition) is over a uGUI raycast target.
        public bool IsPointerOverGameObject()
        {
            Vector3 m = Input.mousePosition;
            Vector2 p = new Vector2(m.x, m.y);
            foreach (UI.Graphic g in Engine.ActiveComponents<UI.Graphic>())
                if (g.CatchesPointer(p)) return true;
            return false;
        }
    }
}
