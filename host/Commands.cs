// The typed commands of the start: standard input stands in for the screen and the player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Commands
    {
        /// <summary>Reads commands until quit or the end of input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                output.WriteLine("> " + line);
                try { if (!Execute(line, output)) break; }
                catch (Exception e) { output.WriteLine("error: " + (e.InnerException ?? e).Message); }
            }
        }

        /// <summary>Runs one command; false for quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            var words = Split(line);
            switch (words[0])
            {
                case "frames": Engine.RunFrames(int.Parse(words[1], CultureInfo.InvariantCulture)); return true;
                case "seconds": Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture)); return true;
                case "click": Click(Find(words[1])); return true;
                case "call": Call(Find(words[1]), words[2], words[3], words.Skip(4).ToArray(), output); return true;
                case "axis": SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); return true;
                case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down"); return true;
                case "dump": output.Write(Dump(words.Length > 1 ? Find(words[1]) : null)); return true;
                case "quit": Engine.Quit(); return false;
                default: output.WriteLine("unknown command: " + words[0]); return true;
            }
        }

        static string[] Split(string line)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (var ch in line)
            {
                if (ch == '"') { quoted = !quoted; continue; }
                if (ch == ' ' && !quoted) { if (current.Length > 0) { words.Add(current.ToString()); current.Clear(); } continue; }
                current.Append(ch);
            }
            if (current.Length > 0) words.Add(current.ToString());
            return words.ToArray();
        }

        static IEnumerable<GameObject> Roots() =>
            Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects())
                .Concat(Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject)).Distinct().Where(g => g.activeInHierarchy);

        static IEnumerable<GameObject> Descendants(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    foreach (var d in Descendants(child.gameObject)) yield return d;
        }

        /// <summary>An active object by name or path A/B/C; #N picks the Nth of equal names.</summary>
        public static GameObject Find(string spec)
        {
            int pick = 1;
            int hash = spec.LastIndexOf('#');
            if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out var n)) { pick = n; spec = spec.Substring(0, hash); }
            var parts = spec.Split('/');
            IEnumerable<GameObject> candidates = Roots().SelectMany(Descendants).Where(g => g.name == parts[0]);
            foreach (var part in parts.Skip(1))
                candidates = candidates.SelectMany(g => g.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf && c.name == part).Select(c => c.gameObject));
            var found = candidates.Distinct().ToList();
            if (found.Count < pick) throw new ArgumentException("no active object " + spec + (pick > 1 ? "#" + pick : ""));
            return found[pick - 1];
        }

        static void Click(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current);
            var button = go.GetComponent<Button>();
            if (button != null) { button.OnPointerClick(data); return; }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) { toggle.OnPointerClick(data); return; }
            bool handled = false;
            foreach (var handler in go.GetComponents<IPointerClickHandler>()) { handler.OnPointerClick(data); handled = true; }
            if (!handled) throw new ArgumentException(go.name + " has no Button, Toggle or click handler");
        }

        static void Call(GameObject go, string componentName, string methodName, string[] args, TextWriter output)
        {
            var component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == componentName || c.GetType().FullName == componentName)
                ?? throw new ArgumentException(go.name + " has no component " + componentName);
            var methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length).ToArray();
            if (methods.Length == 0) throw new ArgumentException(componentName + " has no method " + methodName + " taking " + args.Length + " arguments");
            var method = methods.OrderBy(m => m.GetParameters().Length).First();
            var parameters = method.GetParameters();
            var values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(component, values);
            if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb) mb.StartCoroutine(routine);
            else if (method.ReturnType != typeof(void)) output.WriteLine(result?.ToString() ?? "null");
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) return text == "null" ? null : Convert(text, underlying);
            if (typeof(Object).IsAssignableFrom(type))
            {
                var go = Find(text);
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static void SetAxis(string name, float value)
        {
            Input.SetAxis(name, value);
            var cn = Type.GetType("CnControls.CnInputManager, Stubs") ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetTypes().FirstOrDefault(t => t.Name == "CnInputManager")).FirstOrDefault(t => t != null);
            cn?.GetMethod("SetAxis", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { name, value });
        }

        /// <summary>The active hierarchy (or one object's), with each UI Text's text: the screen.</summary>
        public static string Dump(GameObject only)
        {
            var sb = new StringBuilder();
            if (only != null) DumpObject(only, 0, sb);
            else
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    var scene = SceneManager.GetSceneAt(i);
                    sb.AppendLine("[scene " + scene.name + "]");
                    foreach (var root in scene.GetRootGameObjects().Where(g => g.activeSelf)) DumpObject(root, 1, sb);
                }
            var kept = Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct()
                .Where(g => g.scene.name == "DontDestroyOnLoad").ToArray();
            if (only == null && kept.Length > 0)
            {
                sb.AppendLine("[scene DontDestroyOnLoad]");
                foreach (var root in kept) DumpObject(root, 1, sb);
            }
            return sb.ToString();
        }

        static void DumpObject(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            var text = go.GetComponent<Text>();
            if (text != null) sb.Append(" \"").Append(text.text).Append('"');
            var slider = go.GetComponent<Slider>();
            if (slider != null) sb.Append(" [").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
            sb.AppendLine();
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) DumpObject(child.gameObject, depth + 1, sb);
        }
    }
}
