// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
// A plain headless host: the object tree, components, active/enabled flags, the message order
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value ?? ""; } }

        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x, yNull = !y;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return (T)(Object)Cloner.CloneAsset(so);
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Cloner.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            else copy.AttachToScene(SceneManager.ActiveSceneData);
            return (T)map[original];
        }

        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }

        public static void Destroy(Object obj) { if (obj) PlayerLoop.ScheduleDestroy(obj); }

        public static void DestroyImmediate(Object obj) { if (obj) PlayerLoop.DestroyNow(obj); }

        /// <summary>
        /// The whole root of the given object is moved to the kept scene, with no warning. Unity
        /// instead logs a warning and does nothing when the target is not a root object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : (target as Component)?.gameObject;
            if (go == null) return;
            go = go.transform.root.gameObject;
            go.AttachToScene(SceneManager.DontDestroyOnLoadScene);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return SceneManager.LoadedScenes.SelectMany(s => s.roots.ToList()).Where(r => r.activeInHierarchy)
                .SelectMany(r => r.GetComponentsInChildren<Component>()).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object of this UI-only game is laid out on a canvas, so its transform is a RectTransform.
            _transform = (Transform)AddComponentInternal(typeof(RectTransform), false);
            AttachToScene(SceneManager.ActiveSceneData);
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, SceneData scene, Type transformType)
        {
            this.name = name;
            sceneData = scene;
            _transform = (Transform)AddComponentInternal(transformType ?? typeof(Transform), false);
            scene?.roots.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public Scene scene { get { return new Scene(transform.root.gameObject.sceneData); } }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || destroyed) return false;
                var parent = _transform.parent;
                if (parent != null) return parent.gameObject.activeInHierarchy;
                return sceneData != null && sceneData.isLoaded && !sceneData.isAsset;
            }
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            PlayerLoop.ChangeActivation(this, () => _activeSelf = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var required = RequireComponent.Concrete(req.m_Type0);
                if (required != null && GetComponent(req.m_Type0) == null) AddComponent(required);
            }
            return AddComponentInternal(type, true);
        }

        internal Component AddComponentInternal(Type type, bool wake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            PlayerLoop.Register(c);
            if (wake && activeInHierarchy) PlayerLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(components.OfType<T>());
            foreach (var child in _transform.children.ToList()) child.gameObject.CollectInChildren(result, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        internal void AttachToScene(SceneData scene)
        {
            var root = transform.root.gameObject;
            PlayerLoop.ChangeActivation(root, () =>
            {
                if (root.transform.parent != null) root.transform.SetParentInternal(null, false);
                root.sceneData?.roots.Remove(root);
                root.sceneData = scene;
                scene?.roots.Add(root);
            });
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in _transform.children.ToList())
                foreach (var g in child.gameObject.SelfAndDescendants()) yield return g;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name { get { return m_GameObject?.name ?? ""; } set { if (m_GameObject != null) m_GameObject.name = value; } }
        /// <summary>
        /// Each component keeps its own tag, starting at "Untagged", and any string is accepted. In
        /// Unity a component's tag reads and writes its GameObject's tag, and setting an undefined
        /// tag throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour mb)
                {
                    if (value) PlayerLoop.Wake(mb); else PlayerLoop.Send(mb, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(routine); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { PlayerLoop.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Position is the parent's position plus the local position, ignoring the parent's
        /// rotation and scale. Unity applies both: a parent at (10,0,0) scaled by 2 with a child at
        /// local (1,0,0) gives (11,0,0) here but (12,0,0) in Unity.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// Rotations are combined by adding Euler angles, where Unity multiplies quaternions, so
        /// results can differ from Unity once more than one axis is involved.
        /// </summary>
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : Quaternion.Euler(_parent.rotation.eulerAngles + localRotation.eulerAngles); }
            set { localRotation = _parent == null ? value : Quaternion.Euler(value.eulerAngles - _parent.rotation.eulerAngles); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            PlayerLoop.ChangeActivation(gameObject, () => SetParentInternal(parent, worldPositionStays));
        }

        /// <summary>
        /// A transform detached from its parent joins the active scene's roots here, whereas in
        /// Unity it stays in the scene its old root belonged to. The kept world position relies on
        /// the simplified position above.
        /// </summary>
        internal void SetParentInternal(Transform parent, bool worldPositionStays)
        {
            var world = position;
            if (_parent != null) _parent.children.Remove(this);
            else gameObject.sceneData?.roots.Remove(gameObject);
            _parent = parent;
            if (parent != null) { parent.children.Add(this); gameObject.sceneData = null; }
            else { gameObject.sceneData = SceneManager.ActiveSceneData; gameObject.sceneData?.roots.Add(gameObject); }
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Root objects always report index 0 here and ignore SetSiblingIndex, while Unity orders
        /// them among their scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t._parent) if (t == parent) return true; return false; }
        /// <summary>
        /// Both conversions only add or subtract this transform's position, where Unity also
        /// applies its rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position) { return position - this.position; }
        public Vector3 TransformPoint(Vector3 position) { return position + this.position; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The asset is built without Awake or OnEnable being sent, unlike Unity's CreateInstance,
        /// which sends both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Cloner.NewAsset(typeof(T)); }
    }

    /// <summary>Copies object trees for Instantiate: serialized fields are copied, references inside the copy are remapped.</summary>
    internal static class Cloner
    {
        internal static ScriptableObject NewAsset(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static ScriptableObject CloneAsset(ScriptableObject so)
        {
            var copy = NewAsset(so.GetType());
            foreach (var f in SerializedFields(so.GetType())) f.SetValue(copy, f.GetValue(so));
            copy.name = so.name + "(Clone)";
            return copy;
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyObject(source, null, map, pairs);
            foreach (var pair in pairs)
            {
                foreach (var f in CopiedFields(pair.Key.GetType()))
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            }
            return copy;
        }

        private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name, (SceneData)null, source.transform.GetType());
            map[source] = copy;
            copy.SetActiveSilently(source.activeSelf);
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var cc = copy.AddComponentInternal(c.GetType(), false);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            if (parent != null) copy.transform.SetParentInternal(parent, false);
            foreach (var child in source.transform.children) CopyObject(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : value;
            if (value is Array arr && IsUnityObjectType(arr.GetType().GetElementType()))
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType(), true); // runtime listeners are not copied
            if (value != null && !(value is string) && value.GetType().IsClass && value.GetType().IsSerializable && !(value is Delegate))
            {
                var copy = MemberwiseClone.Invoke(value, null);
                foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        private static readonly MethodInfo MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static bool IsUnityObjectType(Type t) { return typeof(Object).IsAssignableFrom(t); }

        private static readonly Dictionary<Type, List<FieldInfo>> copiedFields = new Dictionary<Type, List<FieldInfo>>();

        // Stand-in types keep their whole state in fields; the project's scripts copy what Unity serializes.
        private static List<FieldInfo> CopiedFields(Type type)
        {
            lock (copiedFields)
            {
                if (!copiedFields.TryGetValue(type, out var list))
                {
                    list = new List<FieldInfo>();
                    for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                    {
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (f.FieldType.IsSubclassOf(typeof(Delegate))) continue;
                            if (t.Assembly == typeof(Object).Assembly ? !f.IsNotSerialized && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) : IsSerialized(f))
                                list.Add(f);
                        }
                    }
                    copiedFields[type] = list;
                }
                return list;
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static readonly Dictionary<Type, List<FieldInfo>> serializedFields = new Dictionary<Type, List<FieldInfo>>();

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            lock (serializedFields)
            {
                if (!serializedFields.TryGetValue(type, out var result))
                {
                    result = new List<FieldInfo>();
                    for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                        result.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
                    serializedFields[type] = result;
                }
                return result;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        /// <summary>The type to add for a requirement: an abstract graphic is met by an Image, as the editor's default.</summary>
        internal static Type Concrete(Type required)
        {
            if (required == null || !required.IsAbstract) return required;
            return required.IsAssignableFrom(typeof(UI.Image)) ? typeof(UI.Image) : null;
        }
    }
}
