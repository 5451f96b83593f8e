// Stand-in for the Unity engine: objects, components, transforms, the player loop, scenes,
// coroutines, time, input, application, player prefs and debug output. Plain, but real where
// the project's logic depends on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    public enum RuntimePlatform { LinuxPlayer = 13, WindowsPlayer = 2, WebGLPlayer = 17 }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public Type type; public RequireComponent(Type requiredComponent) { type = requiredComponent; } }

    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";
        static int s_NextId = 1;
        readonly int m_Id = s_NextId++;

        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_Id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A copy of an engine object that is not part of a GameObject tree (Material, Mesh ...).
        internal virtual Object CloneAsset() { var c = (Object)MemberwiseClone(); return c; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, null, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Instantiate(original, parent, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, null, position, rotation); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so an object taken out of the world by
        /// Engine.MakeAsset is destroyed either way. Unity refuses to destroy an asset unless this
        /// flag is true and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        /// <summary>
        /// For an object that has a parent, this moves its whole root tree to the persistent scene
        /// without a word. Unity logs a warning that DontDestroyOnLoad only works for root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_Scene = Engine.DontDestroyScene;
        }
        public static T FindObjectOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).OfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).OfType<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        /// <summary>
        /// A destroyed component still reaches its GameObject here, so transform, tag and name go
        /// on working. In Unity, reading any of these on a destroyed component throws a
        /// MissingReferenceException.
        /// </summary>
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.activeInHierarchy && m_Awoken)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
        internal bool m_Awoken, m_Started;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.target == this && i.method == methodName); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal Scene m_Scene;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type tt = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            m_Transform = (Transform)Activator.CreateInstance(tt);
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = Engine.activeScene;
            Engine.roots.Add(this);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept as the layer. Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is taken as a tag, and CompareTag just compares strings. Unity throws when
        /// the tag is not defined in its tag manager, and CompareTag logs an error for such a tag.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public Scene scene { get { return m_Scene; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (m_Transform.parent == null ? !m_IsAsset : m_Transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool m_IsAsset;
        internal void SetActiveQuiet(bool value) { m_ActiveSelf = value; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            if (!value) { m_ActiveSelf = false; if (was) Engine.OnDeactivated(this); }
            else { m_ActiveSelf = true; if (activeInHierarchy) Engine.OnActivated(this); }
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // Replacing the Transform with a RectTransform, as adding one in Unity does.
                var rt = (Transform)Activator.CreateInstance(componentType);
                m_Transform.CopyTo(rt);
                m_Transform = rt;
                m_Components[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(componentType);
            c.m_GameObject = this;
            Engine.FillSerializedDefaults(c);
            m_Components.Add(c);
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        IEnumerable<Component> Live { get { return m_Components.Where(c => !c.m_Destroyed); } }

        public T GetComponent<T>() { return Live.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }
        public Component GetComponent(string type) { return Live.FirstOrDefault(c => c.GetType().Name == type); }
        public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return Live.Where(type.IsInstanceOfType).ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray();
        }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.Live.Where(type.IsInstanceOfType)).ToArray();
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.Live.OfType<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject g in SelfAndDescendants(false).ToArray()) any |= Engine.Send(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.LiveRoots())
            {
                if (!root.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    if (root.name != parts[0]) continue;
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else
                {
                    GameObject g = root.SelfAndDescendants(false).FirstOrDefault(x => x.name == name);
                    if (g != null) return g;
                }
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that no object carries gives an empty array here. Unity throws a UnityException
        /// when the tag is not defined in the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveRoots().SelectMany(r => r.SelfAndDescendants(false)).Where(g => g.m_Tag == tag).ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal void CopyTo(Transform t)
        {
            t.m_GameObject = m_GameObject; t.m_Parent = m_Parent; t.m_Children.AddRange(m_Children);
            foreach (Transform c in m_Children) c.m_Parent = t;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            t.m_LocalPosition = m_LocalPosition; t.m_LocalRotation = m_LocalRotation; t.m_LocalScale = m_LocalScale;
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// Nothing stops p from lying inside this transform's own subtree, which would make a loop
        /// in the tree, where Unity does not allow such a parent. No OnTransformParentChanged
        /// message is sent either, unlike Unity.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.roots.Remove(gameObject);
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); gameObject.m_Scene = p.gameObject.m_Scene; }
            else { Engine.roots.Add(gameObject); }
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) Engine.OnDeactivated(gameObject);
            else if (!wasActive && isActive) Engine.OnActivated(gameObject);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException. Unity throws a
        /// UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
        public int GetSiblingIndex() { return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Engine.roots.IndexOf(gameObject); }
        /// <summary>
        /// A root transform keeps its place, because without a parent the method returns at once.
        /// Unity also reorders root objects within their scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = m_Parent?.m_Children;
            if (list == null) return;
            list.Remove(this); list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in m_Children.ToArray()) c.SetParent(null); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t.m_Parent; if (t == null) return null; continue; }
                t = t.m_Children.FirstOrDefault(c => !c.m_Destroyed && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent != null ? m_Parent.localToWorldMatrix * local : local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return m_Parent != null ? m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = m_Parent != null ? m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value) : value; }
        }
        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { Vector3 p = m_Parent != null ? m_Parent.lossyScale : Vector3.one; return Vector3.Scale(p, m_LocalScale); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }
        public Vector3 InverseTransformVector(Vector3 v) { return worldToLocalMatrix.MultiplyVector(v); }

        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) rotation = rotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }
        /// <summary>
        /// Nothing here ever sets this, so it changes only when a script sets it. Unity sets it to
        /// true whenever the transform changes.
        /// </summary>
        public bool hasChanged { get; set; }
    }

    // ---- coroutines and yield instructions ----
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        internal Action m_OnComplete;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        /// <summary>
        /// Neither allowSceneActivation nor priority is read: Step finishes the load at the start
        /// of the next frame whatever they hold. In Unity a load holds at progress 0.9 while
        /// allowSceneActivation is false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float waitUntil;
        internal bool finished;
    }

    // ---- the host's side of the engine: the world and the player loop ----
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        internal static Scene activeScene;
        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);
        static readonly Dictionary<string, (int index, Action build)> sceneBuilders = new Dictionary<string, (int, Action)>();
        internal static readonly List<Scene> loadedScenes = new List<Scene>();
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };

        /// <summary>Set when Application.Quit is called; the host clears it to start a new run.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>A new player run in the same process (tests): input released, the screen at its start size, no quit pending.</summary>
        public static void NewRun() { Input.Reset(); Screen.Reset(); QuitRequested = false; }
        /// <summary>The frame number, counted from 0.</summary>
        public static int Frame { get; private set; }

        // One scene a build index, as in the build settings: a scene registered under a taken index replaces the old one.
        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            foreach (string old in sceneBuilders.Where(kv => kv.Value.index == buildIndex && kv.Key != name).Select(kv => kv.Key).ToArray()) sceneBuilders.Remove(old);
            sceneBuilders[name] = (buildIndex, build);
        }
        public static void RegisterLayer(string name, int layer) { layers[name] = layer; }
        internal static int LayerOf(string name) { return layers.TryGetValue(name, out int l) ? l : -1; }
        internal static string LayerName(int layer) { return layers.FirstOrDefault(kv => kv.Value == layer).Key ?? ""; }

        /// <summary>Live components of type T on any GameObject of the world, active or not.</summary>
        public static IEnumerable<T> AllObjects<T>() { return LiveRoots().SelectMany(r => r.SelfAndDescendants(true)).SelectMany(g => g.m_Components.Where(c => !c.m_Destroyed)).OfType<T>(); }
        /// <summary>Components of type T on active GameObjects, enabled if they are Behaviours.</summary>
        public static IEnumerable<T> ActiveComponents<T>()
        {
            return LiveRoots().SelectMany(r => r.SelfAndDescendants(false)).SelectMany(g => g.m_Components)
                .Where(c => !c.m_Destroyed && (!(c is Behaviour b) || b.enabled)).OfType<T>();
        }
        internal static IEnumerable<GameObject> LiveRoots() { return roots.Where(r => !r.m_Destroyed && !r.m_IsAsset).ToArray(); }
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                return LiveRoots().SelectMany(r => r.SelfAndDescendants(false)).Cast<Object>();
            return ActiveComponents<Component>().Where(type.IsInstanceOfType);
        }

        /// <summary>Takes a GameObject (and its tree) out of the world: an asset, such as a prefab of a bundle.</summary>
        public static void MakeAsset(GameObject go) { roots.Remove(go); go.m_IsAsset = true; }

        // ---- scenes ----
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!sceneBuilders.TryGetValue(name, out var sb)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject r in roots.ToArray())
                    if (r.m_Scene != DontDestroyScene && !r.m_IsAsset) DestroyNow(r);
                loadedScenes.Clear();
            }
            Scene scene = new Scene(name, sb.index);
            loadedScenes.Add(scene);
            Scene before = activeScene;
            activeScene = scene;
            s_Loading++;
            try { sb.build(); }
            finally { s_Loading--; }
            if (s_Loading == 0)
            {
                Behaviour[] deferred = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (Behaviour d in deferred) if (d && d.gameObject.activeInHierarchy) Awaken(d);
            }
            if (mode == LoadSceneMode.Additive && before.IsValid()) activeScene = before;
        }
        internal static string SceneName(int index) { return sceneBuilders.FirstOrDefault(kv => kv.Value.index == index).Key; }
        internal static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (name == null || !sceneBuilders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return null; }
            var op = new AsyncOperation();
            op.m_OnComplete = () => LoadScene(name, mode);
            pendingOps.Add(op);
            return op;
        }
        internal static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (loadedScenes.Count(s => s.IsValid()) <= 1 || !loadedScenes.Contains(scene)) { Debug.LogWarning("Unloading the last loaded scene " + scene.name + " is not supported"); return null; }
            var op = new AsyncOperation();
            op.m_OnComplete = () =>
            {
                foreach (GameObject r in roots.ToArray()) if (r.m_Scene == scene) DestroyNow(r);
                loadedScenes.Remove(scene);
                if (activeScene == scene) activeScene = loadedScenes.FirstOrDefault();
            };
            pendingOps.Add(op);
            return op;
        }

        // ---- the player loop ----
        /// <summary>Runs one frame: Start, FixedUpdate, triggers, Update, coroutines, invokes, LateUpdate, OnGUI, end of frame, destroys.</summary>
        public static void Step()
        {
            foreach (AsyncOperation op in pendingOps.ToArray())
            {
                pendingOps.Remove(op);
                op.m_OnComplete?.Invoke();
                op.m_Progress = 1f; op.m_Done = true;
                // As in Unity, a coroutine waiting on it resumes after the loaded scene's Awake, before its Start.
                foreach (Coroutine c in coroutines.Where(c => c.waitingFor == op && !c.finished && c.owner).ToArray()) Advance(c);
            }
            RunStarts();
            foreach (MonoBehaviour b in Behaviours()) Call(b, "FixedUpdate");
            Physics.StepTriggers();
            foreach (MonoBehaviour b in Behaviours()) Call(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "LateUpdate");
            MonoBehaviour[] gui = Behaviours().Where(b => FindMethod(b.GetType(), "OnGUI") != null).ToArray();
            // Each behaviour's OnGUI runs once per frame here, inside IMGUIHost.Frame. Unity calls
            // OnGUI several times a frame, once for each GUI event, such as layout, repaint and
            // input events.
            IMGUIHost.Frame(() => { foreach (MonoBehaviour b in gui) if (b && b.isActiveAndEnabled) Call(b, "OnGUI"); });
            RunCoroutines(true);
            float now = Time.time;
            foreach (var p in pendingDestroy.ToArray())
                if (p.time <= now) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
            Input.EndFrame();
            Time.Advance();
            Frame++;
        }

        static IEnumerable<MonoBehaviour> Behaviours() { return ActiveComponents<MonoBehaviour>().ToArray().Where(b => b && b.isActiveAndEnabled); }

        static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                Behaviour[] list = toStart.ToArray();
                toStart.Clear();
                foreach (Behaviour b in list)
                {
                    if (!b || b.m_Started) continue;
                    if (!b.isActiveAndEnabled) { continue; }
                    b.m_Started = true;
                    Call(b, "Start");
                }
            }
        }

        // ---- lifecycle ----
        // While a scene is being built its objects get their values first, then Awake, as a loaded scene does.
        static int s_Loading;
        static readonly List<Behaviour> s_Deferred = new List<Behaviour>();
        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.m_Awoken) return;
            if (s_Loading > 0) { if (!s_Deferred.Contains(b)) s_Deferred.Add(b); return; }
            b.m_Awoken = true;
            Call(b, "Awake");
            if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
            if (b is MonoBehaviour) toStart.Add(b);
        }
        internal static void OnActivated(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants(false).ToArray())
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !(c is Behaviour b)) continue;
                    if (!b.m_Awoken) Awaken(b);
                    else if (b.enabled) { Call(b, "OnEnable"); if (!b.m_Started) toStart.Add(b); }
                }
        }
        internal static void OnDeactivated(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToArray())
            {
                coroutines.RemoveAll(c => c.owner.gameObject == g);
                foreach (Component c in g.m_Components.ToArray())
                    if (!c.m_Destroyed && c is Behaviour b && b.m_Awoken && b.enabled) Call(b, "OnDisable");
            }
        }
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroy.Add((obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform tr) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b && b.m_Awoken)
                    {
                        if (active && b.enabled) Call(b, "OnDisable");
                        Call(b, "OnDestroy");
                    }
                    c.m_Destroyed = true;
                }
                coroutines.RemoveAll(c => c.owner.gameObject == go);
                invokes.RemoveAll(i => i.target.gameObject == go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                roots.Remove(go);
                go.m_Destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.m_Awoken)
                {
                    if (b.isActiveAndEnabled) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
                if (c is MonoBehaviour mb) { coroutines.RemoveAll(x => x.owner == mb); invokes.RemoveAll(i => i.target == mb); }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1)
                     .OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
            methodCache[(t, name)] = m;
            return m;
        }
        /// <summary>Calls a message method if the behaviour has it; a coroutine method is started as one.</summary>
        internal static void Call(Behaviour b, string method, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), method);
            if (m == null) return;
            Invoke(b, m, arg);
        }
        static void Invoke(Behaviour b, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) };
            object r;
            try { r = m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (r is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
        }
        static object ConvertArg(object arg, Type t)
        {
            if (arg == null || t.IsInstanceOfType(arg)) return arg;
            try { return Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture); } catch { return arg; }
        }
        internal static bool Send(GameObject go, string method, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour b)) continue;
                MethodInfo m = FindMethod(b.GetType(), method);
                if (m == null) continue;
                any = true;
                Invoke(b, m, arg);
            }
            return any;
        }
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.time > Time.time + 1e-5f || !invokes.Contains(i)) continue;
                if (!i.target) { invokes.Remove(i); continue; }
                if (i.repeat > 0f) i.time += i.repeat; else invokes.Remove(i);
                if (i.target.isActiveAndEnabled || i.target.gameObject.activeInHierarchy) Call(i.target, i.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { c.finished = true; coroutines.Remove(c); }
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time + 1e-5f >= c.waitUntil;
            if (w is Coroutine other) return other.finished;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            // Any other yielded object, WaitForFixedUpdate among them, resumes in the next
            // coroutine pass after Update. Unity resumes a WaitForFixedUpdate right after
            // FixedUpdate.
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished || !coroutines.Contains(c)) continue;
                if (!c.owner) { coroutines.Remove(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }
        static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); break; }
                if (c.finished) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                if (y is WaitForSeconds ws) c.waitUntil = Time.time + ws.seconds;
                return;
            }
            c.finished = true;
            coroutines.Remove(c);
        }

        // ---- Unity's serializer: defaults of fields a loaded scene would hold ----
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }
        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
                && (t.IsDefined(typeof(SerializableAttribute), false) || t == typeof(GUIStyle) || t == typeof(RectOffset));
        }
        internal static void FillSerializedDefaults(object o, int depth = 0)
        {
            if (depth > 7) return;
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                if (!typeof(MonoBehaviour).IsAssignableFrom(o.GetType()) && o is Component) return;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType())) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft.GetGenericArguments()[0])) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (IsSerializableClass(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object v = Activator.CreateInstance(ft);
                        if (ft != typeof(GUIStyle) && ft != typeof(RectOffset)) FillSerializedDefaults(v, depth + 1);
                        f.SetValue(o, v);
                    }
                }
            }
        }
        static bool Serializable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)
                || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        // ---- Instantiate: a deep copy of the tree, references inside it pointing at the copies ----
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                GameObject copy = CloneTree(srcGo, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                foreach (var kv in map) if (kv.Value is Component c) CopyFields(kv.Key, c, map);
                copy.name = srcGo.name + "(Clone)";
                if (copy.activeInHierarchy) OnActivated(copy);
                return original is GameObject ? copy : map[original];
            }
            Object asset = original.CloneAsset();
            asset.name = original.name + "(Clone)";
            return asset;
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType());
            go.layer = src.layer; go.tag = src.tag; go.isStatic = src.isStatic;
            go.SetActiveQuiet(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed || c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.m_GameObject = go;
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cg = CloneTree(child.gameObject, map);
                roots.Remove(cg);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }
        static void CopyFields(Object src, Component dst, Dictionary<Object, Object> map)
        {
            bool script = dst is MonoBehaviour;
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Transform)) continue;
                    if (script && !IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            if (src is Behaviour sb && dst is Behaviour db) db.enabled = sb.enabled;
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 7) return v;
            if (v is Array a)
            {
                Array c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return c;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var c = (IList)Activator.CreateInstance(t);
                foreach (object x in list) c.Add(CopyValue(x, map, depth + 1));
                return c;
            }
            if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object c = Activator.CreateInstance(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
                return c;
            }
            return v;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts 1/30 of a second here, scaled by timeScale (0.5 gives 1/60). In Unity
        /// these values follow the measured length of each frame.
        /// </summary>
        public static float deltaTime { get; private set; } = 1f / 30f;
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// This follows deltaTime, timeScale included, and has no setter. In Unity it is its own
        /// settable step, 0.02 by default, which timeScale leaves alone. Likewise, Step calls
        /// FixedUpdate exactly once per frame, where Unity may call it several times or not at all.
        /// </summary>
        public static float fixedDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get { return 1f / 30f; } }
        public static float time { get; private set; }
        /// <summary>
        /// This grows by exactly 1/30 at each Step rather than with wall-clock time as in Unity, so
        /// 30 frames always read as 1 second, however long they took.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Loading a scene does not reset this here. Unity counts it from the last level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get { return Engine.Frame; } }
        static float s_TimeScale = 1f;
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; deltaTime = value / 30f; } }
        internal static void Advance() { time += deltaTime; realtimeSinceStartup += 1f / 30f; }
    }

    public static class Application
    {
        static string s_DataPath;
        /// <summary>
        /// Unity's dataPath has no setter and names the player's data folder. Here it comes from
        /// UNITY_DATA_PATH; failing that, from the nearest folder at or above the working folder
        /// that holds Data/XMLs (giving that Data folder); failing that, from the relative path
        /// Data.
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    for (string d = System.IO.Directory.GetCurrentDirectory(); env == null && d != null; d = System.IO.Path.GetDirectoryName(d))
                        if (System.IO.Directory.Exists(System.IO.Path.Combine(d, "Data", "XMLs"))) env = System.IO.Path.Combine(d, "Data");
                    s_DataPath = (env ?? "Data").Replace('\\', '/');
                }
                return s_DataPath;
            }
            set { s_DataPath = value; }
        }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        // As a Linux player's: the user's config folder, unity3d/company/product (outside the repo).
        static string s_PersistentDataPath;
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                    if (string.IsNullOrEmpty(config)) config = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                    s_PersistentDataPath = System.IO.Path.Combine(config, "unity3d", "DefaultCompany", "FlatConfigurator").Replace('\\', '/');
                }
                return s_PersistentDataPath;
            }
            // Unity's persistentDataPath has no setter.
            set { s_PersistentDataPath = value; }
        }
        /// <summary>
        /// This is settable and empty by default here. In Unity it is read-only.
        /// </summary>
        public static string absoluteURL { get; set; } = "";
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// The call is only printed to the console. Unity passes it to a JavaScript function of the
        /// hosting web page.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            Console.WriteLine("[page] " + functionName + "(" + string.Join(", ", args.Select(a => Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))) + ")");
        }
        /// <summary>
        /// The URL is only printed. Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[page] OpenURL " + url); }
        /// <summary>
        /// This only prints a line and sets Engine.QuitRequested for the host to act on. Unity
        /// closes the player application.
        /// </summary>
        public static void Quit() { Console.WriteLine("[app] Quit"); Engine.QuitRequested = true; }
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        /// <summary>
        /// The file holds the PNG of a new Texture2D sized to the screen times superSize, written
        /// at once, not the rendered frame. Unity captures the rendered frame at the end of the
        /// frame.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int s = Math.Max(1, superSize);
            var tex = new Texture2D(Screen.width * s, Screen.height * s);
            System.IO.File.WriteAllBytes(filename, tex.EncodeToPNG());
            Console.WriteLine("[app] screenshot " + filename);
        }
    }

    public struct Resolution { public int width; public int height; public int refreshRate; }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// This is always 1920x1080 at 60 Hz. Unity reports the monitor's current mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
        /// <summary>
        /// The new size takes effect at once. In Unity it takes effect when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() { SetResolution(1280, 720, false); }
    }

    public static class Cursor { public static bool visible { get; set; } = true; }

    // Kept in the file "prefs" under Application.persistentDataPath, as a Linux player keeps them, so a
    // later run finds them; read at the first use, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "prefs"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (System.IO.File.Exists(FilePath))
                    foreach (System.Xml.Linq.XElement e in System.Xml.Linq.XElement.Load(FilePath).Elements("pref"))
                        s_Values[(string)e.Attribute("name")] = (string)e.Attribute("type") == "int" ? (object)(int)e : e.Value;
                return s_Values;
            }
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Each Set and DeleteKey rewrites the whole file straight away. Unity keeps changes in
        /// memory until Save or a normal quit.
        /// </summary>
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void Save()
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            new System.Xml.Linq.XElement("unity_prefs", Values.Select(kv => new System.Xml.Linq.XElement("pref", new System.Xml.Linq.XAttribute("name", kv.Key),
                new System.Xml.Linq.XAttribute("type", kv.Value is int ? "int" : "string"), kv.Value))).Save(FilePath);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Format(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Format(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Format(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        static string Format(object m) { return m == null ? "Null" : Convert.ToString(m, System.Globalization.CultureInfo.InvariantCulture); }
    }

    public static class Resources
    {
        // No Resources folder ships with the project: nothing is found, as in a build without one.
        public static Object Load(string path, Type systemTypeInstance) { return null; }
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
        public static int NameToLayer(string layerName) { return Engine.LayerOf(layerName); }
        public static string LayerToName(int layer) { return Engine.LayerName(layer); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; private set; }
        static Vector3 s_LastFrameMouse;
        internal static IEnumerable<KeyCode> KeysDownThisFrame { get { return s_Down.Where(k => k < KeyCode.Mouse0).ToArray(); } }

        // ---- the host's script feeds these ----
        public static void HostKey(KeyCode key, bool down)
        {
            if (down) { if (s_Held.Add(key)) s_Down.Add(key); }
            else if (s_Held.Remove(key)) s_Up.Add(key);
        }
        public static void HostMouse(Vector3 position) { mousePosition = position; }
        public static void HostAxis(string axis, float value) { s_Axes[axis] = value; }
        internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); s_LastFrameMouse = mousePosition; }
        internal static void Reset() { s_Held.Clear(); mousePosition = Vector3.zero; EndFrame(); s_Axes.Clear(); }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        static KeyCode KeyFromName(string name)
        {
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "delete": return KeyCode.Delete;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
            }
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return (KeyCode)name[0];
            // Enum.TryParse also accepts digits as enum numbers, so "1" gives KeyCode value 1, not
            // the top-row 1 key that Unity reads it as. Names such as "mouse 0" or "[1]", which
            // Unity accepts, throw here.
            if (Enum.TryParse(name, true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName)
        {
            if (s_Axes.TryGetValue(axisName, out float v) && v != 0f) return v;   // the host's value, unless at rest
            switch (axisName)
            {
                // Horizontal and Vertical jump straight to -1, 0 or 1 from the held keys. Unity's
                // input manager eases these axes by sensitivity and gravity, and only GetAxisRaw
                // gives the raw values.
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                // The mouse's movement since the last frame times the input manager's sensitivity (0.1).
                case "Mouse X": return (mousePosition.x - s_LastFrameMouse.x) * 0.1f;
                case "Mouse Y": return (mousePosition.y - s_LastFrameMouse.y) * 0.1f;
                case "Mouse ScrollWheel": return 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        static KeyCode Button(string name)
        {
            switch (name)
            {
                case "Fire1": return KeyCode.Mouse0;
                case "Fire2": return KeyCode.Mouse1;
                case "Fire3": return KeyCode.Mouse2;
                case "Jump": return KeyCode.Space;
            }
            throw new ArgumentException("Input Button " + name + " is not setup.");
        }
        public static bool GetButton(string buttonName) { return GetKey(Button(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return GetKeyDown(Button(buttonName)); }
        public static bool GetButtonUp(string buttonName) { return GetKeyUp(Button(buttonName)); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        readonly string m_Name;
        readonly int m_BuildIndex;
        readonly int m_Handle;
        static int s_NextHandle = 1;
        internal Scene(string name, int buildIndex) { m_Name = name; m_BuildIndex = buildIndex; m_Handle = s_NextHandle++; }
        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public bool isLoaded { get { return Engine.loadedScenes.Contains(this); } }
        public bool IsValid() { return m_Handle != 0; }
        public GameObject[] GetRootGameObjects() { Scene s = this; return Engine.LiveRoots().Where(r => r.m_Scene == s).ToArray(); }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.loadedScenes.Count; } }
        public static Scene GetActiveScene() { return Engine.activeScene; }
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; Engine.activeScene = scene; return true; }
        public static Scene GetSceneByName(string name) { return Engine.loadedScenes.FirstOrDefault(s => s.name == name); }
        public static Scene GetSceneAt(int index) { return Engine.loadedScenes[index]; }
        /// <summary>
        /// The scene is built within this call, and the old scene's objects are destroyed at once.
        /// Unity completes a synchronous load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(Engine.SceneName(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadSceneAsync(Engine.SceneName(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Engine.LoadSceneAsync(Engine.SceneName(sceneBuildIndex), mode); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Engine.UnloadSceneAsync(scene); }
    }
}
