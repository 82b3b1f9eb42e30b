// Stand-in for Unity's SceneManagement. There are no scene files: a scene is built from its root
// controller (the class "<Scene>ViewController", else "<Scene>Controller"), whose unset serialized
// fields of Unity object types are filled as the README's "Scenes" describes. What a scene holds beyond
// its fields is added by the host through SceneManager.onBuildScene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Keeps the list of loaded scenes and queues every LoadScene, LoadSceneAsync and
    /// UnloadSceneAsync request as a job that runs, in request order, when ProcessPendingLoads is
    /// called. A load finds the root controller type and, in Single mode, first unloads every
    /// loaded scene. It then adds the root, has SceneFiller fill unset serialized fields, calls
    /// onBuildScene and fills again. Last, it wakes the components of active objects and raises
    /// sceneLoaded. CreateAsset uses the same filler to build objects kept in the separate asset
    /// scene.
    /// </summary>
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    internal class SceneData
    {
        private static int nextHandle;
        internal readonly int handle = ++nextHandle;
        internal string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool isLoaded, isAsset;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public int handle { get { return data?.handle ?? 0; } }
        public int rootCount { get { return data?.roots.Count ?? 0; } }
        public bool IsValid() { return data != null; }
        public GameObject[] GetRootGameObjects() { return data?.roots.ToArray() ?? new GameObject[0]; }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public class SceneManager
    {
        /// <summary>The host's table: called while a scene is built, after its fields are filled and before it wakes; what it adds is filled in turn.</summary>
        public static Action<Scene, GameObject> onBuildScene;

        /// <summary>The host's table: the root controller type of a scene whose class does not follow the naming convention.</summary>
        public static Func<string, Type> rootTypeOf;

        /// <summary>The host's table: the class of the object a field holds where it is a subclass of the field's type (a prefab's script); Object leaves the field unset.</summary>
        public static Func<FieldInfo, Type> fieldTypeOf;

        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
        internal static SceneData ActiveSceneData, DontDestroyOnLoadScene, AssetScene;
        private static readonly List<Action> pending = new List<Action>();

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            foreach (var scene in LoadedScenes.Concat(new[] { DontDestroyOnLoadScene }).Where(d => d != null).ToList())
                foreach (var root in scene.roots.ToList()) PlayerLoop.DestroyNow(root);
            pending.Clear();
            LoadedScenes.Clear();
            ActiveSceneData = new SceneData { name = "Untitled", isLoaded = true };
            LoadedScenes.Add(ActiveSceneData);
            DontDestroyOnLoadScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            AssetScene = new SceneData { name = "Assets", isLoaded = true, isAsset = true };
        }

        /// <summary>For the host's table: a new root object in a scene being built (woken with the scene).</summary>
        public static GameObject CreateRoot(Scene scene, string name) { return new GameObject(name, scene.data, typeof(RectTransform)); }

        public static int sceneCount { get { return LoadedScenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(ActiveSceneData); }
        public static Scene GetSceneAt(int index) { return new Scene(LoadedScenes[index]); }
        public static Scene GetSceneByName(string sceneName) { return new Scene(LoadedScenes.FirstOrDefault(s => s.name == sceneName)); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            ActiveSceneData = scene.data;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add(() => Load(sceneName, mode));
        }

        /// <summary>
        /// Unlike Unity, which returns null when the scene can't be found, this always returns an
        /// operation, and that operation completes even when the load logs an error and builds
        /// nothing.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending.Add(() => { Load(sceneName, mode); op.Complete(); });
            return op;
        }

        /// <summary>
        /// Unlike Unity, which refuses to unload the last loaded scene, the job here unloads
        /// whatever scene matches, even the only one, and so leaves no active scene; a name that
        /// matches nothing still completes the operation.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add(() => { var s = LoadedScenes.FirstOrDefault(d => d.name == sceneName); if (s != null) Unload(s); op.Complete(); });
            return op;
        }

        /// <summary>Carries out the loads and unloads asked for since the last frame.</summary>
        internal static void ProcessPendingLoads()
        {
            while (pending.Count > 0)
            {
                var job = pending[0];
                pending.RemoveAt(0);
                job();
            }
        }

        private static void Unload(SceneData scene)
        {
            foreach (var root in scene.roots.ToList()) PlayerLoop.DestroyNow(root);
            scene.isLoaded = false;
            LoadedScenes.Remove(scene);
            if (ActiveSceneData == scene) ActiveSceneData = LoadedScenes.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene));
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            var rootType = rootTypeOf?.Invoke(sceneName) ?? FindType(sceneName + "ViewController") ?? FindType(sceneName + "Controller");
            if (rootType == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has no root controller.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in LoadedScenes.ToList()) Unload(s);
            }
            var scene = new SceneData { name = sceneName };
            LoadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || ActiveSceneData == null) ActiveSceneData = scene;
            var root = new GameObject(rootType.Name, scene, typeof(RectTransform));
            root.AddComponent(rootType);
            new SceneFiller(scene, true).FillAll();
            if (onBuildScene != null)
            {
                onBuildScene(new Scene(scene), root);
                new SceneFiller(scene, true).FillAll();
            }
            scene.isLoaded = true;
            foreach (var g in scene.roots.ToList().SelectMany(r => r.SelfAndDescendants()).ToList())
                if (g.activeInHierarchy) foreach (var c in g.components.ToList()) PlayerLoop.Wake(c);
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>The MonoBehaviour class of that simple name in the loaded assemblies.</summary>
        public static Type FindType(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out var type))
                {
                    type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                        .FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t));
                    types[name] = type;
                }
                return type;
            }
        }

        /// <summary>Creates an asset of the given type as a prefab or library would be: kept out of every running scene.</summary>
        public static Object CreateAsset(Type type, string name)
        {
            var filler = new SceneFiller(AssetScene, false);
            var asset = filler.NewAsset(type, name);
            filler.FillAll();
            return asset;
        }
    }

    /// <summary>Fills a new scene's unset serialized fields, as the scene file would have set them.</summary>
    internal class SceneFiller
    {
        private readonly SceneData scene;
        private static Func<FieldInfo, Type> fieldTypeOf { get { return SceneManager.fieldTypeOf; } }
        private readonly Queue<(object owner, Transform under, bool template)> queue = new Queue<(object, Transform, bool)>();

        internal SceneFiller(SceneData scene, bool fillExisting)
        {
            this.scene = scene;
            if (fillExisting) foreach (var root in scene.roots.ToList())
                foreach (var g in root.SelfAndDescendants())
                    foreach (var c in g.components) queue.Enqueue((c, g.transform, scene.isAsset));
        }

        internal void FillAll()
        {
            while (queue.Count > 0)
            {
                var (owner, under, template) = queue.Dequeue();
                if (owner.GetType().Assembly == typeof(Object).Assembly) continue;
                Fill(owner, under, template, 0);
            }
        }

        private void Fill(object owner, Transform under, bool template, int depth)
        {
            var fields = Cloner.SerializedFields(owner.GetType()).ToList();
            foreach (var f in fields)
            {
                var ft = f.FieldType;
                var value = f.GetValue(owner);
                if (ft == typeof(string)) { if (value == null) f.SetValue(owner, ""); continue; }
                if (ft.IsArray) { if (value == null) f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (value == null) f.SetValue(owner, Activator.CreateInstance(ft)); continue; }
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (value is Object o && o) continue;
                    bool prefabField = owner is ScriptableObject || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                    var made = Make(fieldTypeOf?.Invoke(f) ?? ft, f.Name, owner, template || !prefabField ? under : null, template, prefabField);
                    if (made != null) f.SetValue(owner, made);
                    continue;
                }
                // Nested serializable classes are created only three levels deep here, whereas
                // Unity's serializer goes down to its depth limit of ten.
                if (value == null && depth < 3 && ft.IsClass && ft.IsSerializable && !ft.IsAbstract && ft.Assembly != typeof(object).Assembly
                    && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(ft);
                    f.SetValue(owner, value);
                    Fill(value, under, template, depth + 1);
                }
            }
        }

        private Object Make(Type type, string name, object owner, Transform under, bool template, bool prefabField)
        {
            bool prefab = template || prefabField;
            if (typeof(Component).IsAssignableFrom(type)) type = RequireComponent.Concrete(type) ?? type;
            if (type.IsAbstract || type == typeof(Object)) return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.Assembly != typeof(Object).Assembly)
                {
                    IEnumerable<GameObject> where;
                    if (prefabField) where = SceneManager.AssetScene.roots; // one prefab of a kind, shared as assets are
                    else if (!template) where = scene.roots;
                    else where = new[] { under.root.gameObject }; // within the prefab itself
                    // not one from the owner's own object tree (but the owner itself, in a field of its own class): such a field holds a part of its own
                    if (prefabField || Cloner.SerializedFields(owner.GetType()).Count(f => f.FieldType == type) == 1)
                    {
                        var existing = where.ToList().SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(c => type.IsInstanceOfType(c) && (prefabField || under == null || !c.transform.IsChildOf(under) || c == owner && type == owner.GetType()));
                        if (existing != null) return existing;
                    }
                }
                if (type.Name.EndsWith("ViewController")) return null; // another scene's root: a scene holds no other scene's objects
                var go = NewObject(name, under, prefab);
                return go.GetComponent(type) ?? Add(go, type, prefab);
            }
            if (type == typeof(GameObject)) return NewObject(name, under, prefab);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return NewAsset(type, name);
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        internal Object NewAsset(Type type, string name)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var asset = Cloner.NewAsset(type);
                asset.name = name;
                queue.Enqueue((asset, null, true));
                return asset;
            }
            var go = NewObject(name, null, true);
            return type == typeof(GameObject) ? (Object)go : go.GetComponent(type) ?? Add(go, type, true);
        }

        private GameObject NewObject(string name, Transform under, bool prefab)
        {
            if (under == null) return new GameObject(name, prefab ? SceneManager.AssetScene : scene, typeof(RectTransform));
            var go = new GameObject(name, (SceneData)null, typeof(RectTransform));
            go.transform.SetParentInternal(under, false);
            return go;
        }

        private Component Add(GameObject go, Type type, bool template)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var required = RequireComponent.Concrete(req.m_Type0);
                if (required != null && go.GetComponent(req.m_Type0) == null) Add(go, required, template);
            }
            var c = go.AddComponentInternal(type, false);
            queue.Enqueue((c, go.transform, template));
            return c;
        }
    }
}
