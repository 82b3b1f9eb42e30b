using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.Host
{
    /// <summary>
    /// The start: does Unity's part and no more. Loads the scene named on the command line, runs frames,
    /// and reads commands: screen, call Type.Method [args], click Name ["Label"], type Name Text, back, wait Seconds, quit.
    /// </summary>
    public static class Program
    {
        private const float SettleSeconds = 0.5f;

        public static int Main(string[] args)
        {
            SceneTable.Register();
            bool quit = false;
            Application.quitting += () => quit = true;
            SceneManager.LoadScene(args.Length > 0 ? args[0] : "SplashScreen");
            PlayerLoop.RunSeconds(SettleSeconds);
            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try
                {
                    if (!Run(line)) quit = true;
                }
                catch (Exception e)
                {
                    var error = e is TargetInvocationException t ? t.InnerException : e;
                    Console.WriteLine("! " + error.Message);
                    if (!(error is ArgumentException)) Console.Error.WriteLine(error);
                }
            }
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>Runs one command; false when the program should end.</summary>
        public static bool Run(string line)
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(parts[0].Length).Trim();
            switch (parts[0])
            {
                case "screen":
                    Console.Write(Screen());
                    return true;
                case "call":
                    Call(parts[1], parts.Skip(2).ToArray());
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    TypeText(parts[1], rest.Substring(parts[1].Length).Trim());
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "wait":
                    PlayerLoop.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("! commands: screen | call Type.Method [args] | click Name [\"Label\"] | type Name Text | back | wait Seconds | quit");
                    return true;
            }
            PlayerLoop.RunSeconds(SettleSeconds);
            return true;
        }

        /// <summary>Invokes a public handler as a scene's button would: on the live object of that type, or a static method.</summary>
        public static void Call(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            var type = SceneManager.FindType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName || t.FullName == typeName);
            if (type == null) throw new ArgumentException("no type " + typeName);
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional && !IsParams(p)) <= args.Length && (m.GetParameters().Length >= args.Length || m.GetParameters().Any(IsParams)));
            if (method == null) throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
            object instance = null;
            if (!method.IsStatic)
            {
                instance = AllObjects().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(type.IsInstanceOfType);
                if (instance == null) throw new ArgumentException("no active " + typeName + " on the screen");
            }
            var parameters = method.GetParameters();
            var values = parameters.Select((p, i) => IsParams(p) ? args.Skip(i).ToArray() : i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(instance, values);
            if (result is IEnumerator routine) ((instance as MonoBehaviour) ?? AllObjects().SelectMany(g => g.GetComponents<MonoBehaviour>()).First()).StartCoroutine(routine);
        }

        private static bool IsParams(ParameterInfo p) { return p.IsDefined(typeof(ParamArrayAttribute), false); }

        private static object Convert(string value, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, value, true);
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }

        /// <summary>Clicks the active object of that name (or "Parent/Name", or Name "Label" for the one of that name showing that label
        /// on it or its children, else beside it; of several, the first whose button is enabled): its button (or its first button, as a
        /// card's), its toggle, or its pointer-click handlers.</summary>
        public static void Click(string name)
        {
            int quote = name.IndexOf('"');
            string label = quote < 0 ? null : name.Substring(quote).Trim('"');
            if (quote >= 0) name = name.Substring(0, quote).Trim();
            var named = Named(name).ToList();
            if (label != null)
            {
                var showing = named.Where(g => Shows(g, label)).ToList();
                named = showing.Any() ? showing : named.Where(g => g.transform.parent != null && Shows(g.transform.parent.gameObject, label)).ToList();
            }
            // of several, the first whose button can be pressed now
            var go = named.FirstOrDefault(g => ButtonOf(g)?.interactable == true) ?? named.FirstOrDefault();
            if (go == null) throw new ArgumentException("nothing active named " + name + (label == null ? "" : " showing \"" + label + "\""));
            Click(go);
        }

        private static Button ButtonOf(GameObject go) { return go.GetComponent<Button>() ?? (go.GetComponent<Toggle>() == null ? go.GetComponentsInChildren<Button>().FirstOrDefault() : null); }

        private static bool Shows(GameObject go, string label) { return go.GetComponentsInChildren<TMP_Text>().Any(t => OneLine(t.text) == label); }

        /// <summary>Clicks an active object as a user does: its button only while it is interactable.</summary>
        public static void Click(GameObject go)
        {
            string name = go.name;
            if (!go.activeInHierarchy) throw new ArgumentException(name + " is not shown now");
            var toggle = go.GetComponent<Toggle>();
            var button = ButtonOf(go);
            if (button != null && !button.interactable) throw new ArgumentException(name + " is not enabled now");
            if (button != null) button.onClick.Invoke();
            else if (toggle != null) toggle.isOn = !toggle.isOn;
            else
            {
                var handlers = go.GetComponents<IPointerClickHandler>();
                if (handlers.Length == 0) throw new ArgumentException(name + " has nothing to click");
                foreach (var h in handlers) h.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left, clickCount = 1 });
            }
        }

        /// <summary>Types the text into the active input field of that name (or "Parent/Name"), in place of what it held.</summary>
        public static void TypeText(string name, string text)
        {
            var field = Named(name).Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null);
            if (field == null) throw new ArgumentException("no active input field named " + name);
            field.text = text;
        }

        // The active objects of that name, or "Parent/Name": an object is named by its last names, for objects that share a name.
        private static IEnumerable<GameObject> Named(string name) { return AllObjects().Where(g => PathOf(g).EndsWith("/" + name)); }

        private static string PathOf(GameObject go)
        {
            string path = "";
            for (var t = go.transform; t != null; t = t.parent) path = "/" + t.name + path;
            return path;
        }

        /// <summary>Every active object of every loaded scene, in tree order.</summary>
        public static GameObject[] AllObjects()
        {
            return Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt)
                .SelectMany(s => s.GetRootGameObjects()).Concat(DontDestroyOnLoadRoots())
                .SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToArray();
        }

        // The objects kept across scenes (MenuController, the audio controller) share the scene of MenuController.
        private static GameObject[] DontDestroyOnLoadRoots()
        {
            var menu = MenuController.Instance;
            return menu != null ? menu.gameObject.scene.GetRootGameObjects() : new GameObject[0];
        }

        /// <summary>The active objects with their labels, toggles, values and input fields' text, indented by depth.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var s in Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt))
            {
                sb.AppendLine("[" + s.name + "]");
                foreach (var root in s.GetRootGameObjects()) Print(sb, root.transform, 1);
            }
            return sb.ToString();
        }

        private static string OneLine(string text) { return text.Trim().Replace("\r", "").Replace("\n", " | "); }

        private static void Print(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var line = new StringBuilder(new string(' ', depth * 2) + t.name);
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                switch (c)
                {
                    case Button b: line.Append(b.interactable ? " (button)" : " (button, disabled)"); break;
                    case Toggle tg: line.Append(tg.isOn ? " [x]" : " [ ]"); break;
                    case Slider sl: line.Append(" = " + sl.value.ToString(CultureInfo.InvariantCulture)); break;
                    case InputField f: line.Append(" = \"" + OneLine(f.text) + "\""); break;
                    case TMP_Dropdown dd: line.Append(" = " + (dd.value >= 0 && dd.value < dd.options.Count ? dd.options[dd.value].text : dd.value.ToString())); break;
                    case Text tx when !string.IsNullOrEmpty(tx.text): line.Append(" \"" + OneLine(tx.text) + "\""); break;
                    case TMP_Text tm when !string.IsNullOrEmpty(tm.text): line.Append(" \"" + OneLine(tm.text) + "\""); break;
                }
            }
            sb.AppendLine(line.ToString());
            foreach (Transform child in t) Print(sb, child, depth + 1);
        }
    }
}
