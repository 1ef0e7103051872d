// The host's typed commands: tap, click, type, key, wait, show, load, prefs, scenes, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Runs text commands against the engine. Actions run inside EngineLoop frames, and any
    /// exception that reaches Execute is printed rather than ending the session.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Tap and Find look up component types in this assembly with Assembly.GetType, which needs
        /// a type's full name, namespace included.
        /// </summary>
        static readonly Assembly Game = typeof(DataManager).Assembly;

        // A fresh engine with the game's scenes, started at build index 0.
        public Shell(string prefsPath)
        {
            // The engine is reset before the scenes are registered. If no scene is registered,
            // nothing loads and later paths find no roots.
            EngineLoop.Reset(prefsPath);
            Scenes.Register();
            if (Scenes.Count > 0)
            {
                // EndOfFrame followed by one empty Frame settles this load, so the first scene is
                // in place before the first command is read.
                SceneManager.LoadScene(0);
                EngineLoop.EndOfFrame();
                EngineLoop.Frame(null);
            }
        }

        static void Print(string text)
        {
            EngineLoop.Output(text);
        }

        public void Quit()
        {
            // Program calls Quit once the loop ends, whether by the quit command or by the end of
            // input, so prefs are saved either way.
            PlayerPrefs.Save();
        }

        // Runs one command; false after quit.
        public bool Execute(string line)
        {
            // Blank lines and lines starting with # are skipped and return true, so reading goes
            // on.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            // The command is the text before the first space and rest is everything after it. For
            // example, "type Login/Name Ann Lee" gives "type" and "Login/Name Ann Lee".
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "tap":
                        Tap(rest);
                        break;
                    case "click":
                        Click(rest);
                        break;
                    case "type":
                        // The text splits into at most two parts, so the typed text may contain
                        // spaces. With no text after the path, the field is set to "".
                        string[] typed = rest.Split(' ', 2);
                        (Find(typed[0]) ?? throw new ArgumentException("nothing at " + rest)).GetComponent<InputField>().text = typed.Length > 1 ? typed[1] : "";
                        break;
                    case "key":
                        // Enum.Parse throws on a name that is not a KeyCode; the catch below
                        // reports it.
                        EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                        EngineLoop.Frame(null);
                        break;
                    case "wait":
                        // The invariant culture makes "0.5" parse the same under any locale.
                        EngineLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "show":
                        Show(rest);
                        break;
                    case "load":
                        SceneManager.LoadScene(rest);
                        EngineLoop.Frame(null);
                        break;
                    case "prefs":
                        // An empty rest lists every pref; otherwise only the key equal to rest is
                        // listed. Ordinal ordering keeps the listing stable.
                        foreach (var pair in PlayerPrefs.All().Where(p => rest.Length == 0 || p.Key == rest).OrderBy(p => p.Key, StringComparer.Ordinal))
                        {
                            // The first two characters of each stored value are dropped before
                            // printing.
                            Print(pair.Key + " = " + pair.Value.Substring(2));
                        }
                        break;
                    case "scenes":
                        for (int i = 0; i < SceneManager.sceneCount; i++)
                        {
                            Scene s = SceneManager.GetSceneAt(i);
                            // The active scene is recognised by comparing handles, not names.
                            Print(s.name + " (" + s.buildIndex + ")" + (s.handle == SceneManager.GetActiveScene().handle ? " active" : ""));
                        }
                        break;
                    case "quit":
                        // quit prints nothing, and Program stops reading on false.
                        return false;
                    default:
                        Print("unknown command: " + command);
                        break;
                }
            }
            catch (Exception e)
            {
                // A bad path, a failed parse or any other exception reaching here becomes one
                // "error:" line, and the loop continues.
                Print("error: " + e.Message);
            }
            return true;
        }

        void Tap(string rest)
        {
            // The form is "Type.Method arg …". For example, "tap GameManager.OpenPetPanel" gives
            // type GameManager, method OpenPetPanel and no arguments; an empty rest fails on
            // parts[0].
            string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] target = parts[0].Split('.');
            Type type = Game.GetType(target[0]) ?? throw new ArgumentException("no component " + target[0]);
            // Only the object FindObjectOfType returns receives the call.
            Object instance = Object.FindObjectOfType(type) ?? throw new ArgumentException("no active " + target[0]);
            string[] args = parts.Skip(1).ToArray();
            // The first method matching both name and argument count wins. Parameters are limited
            // to string, primitive or enum types, so each one can be converted from text; without
            // a ".Method" part, nothing matches.
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => target.Length > 1 && m.Name == target[1] && m.GetParameters().Length == args.Length && m.GetParameters().All(p => p.ParameterType == typeof(string) || p.ParameterType.IsPrimitive || p.ParameterType.IsEnum))
                ?? throw new ArgumentException("no method " + parts[0] + " with " + args.Length + " arguments");
            object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            // The call runs inside a frame, as Click's does.
            EngineLoop.Frame(() => method.Invoke(instance, values));
        }

        static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            // For example, "1.5" becomes 1.5f and "true" becomes bool true, both under the
            // invariant culture.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        void Click(string path)
        {
            // The target must be found, shown and uncovered, or the click fails with a message
            // naming the reason.
            GameObject go = Find(path) ?? throw new ArgumentException("nothing at " + path);
            // A player can tap only what is shown: active, and under no CanvasGroup that blocks no taps.
            if (!go.activeInHierarchy || !Shown(go.transform))
            {
                throw new ArgumentException(path + " is not shown");
            }
            GameObject cover = Cover(go.transform);
            if (cover != null)
            {
                throw new ArgumentException(path + " is covered by " + cover.name);
            }
            EngineLoop.Frame(() =>
            {
                // The object is selected first, as a real tap would select it.
                EventSystem.current.SetSelectedGameObject(go);
                Button button = go.GetComponent<Button>();
                if (button != null)
                {
                    // A non-interactable button takes the click silently, with no error.
                    if (button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                    return;
                }
                // Without a Button, an EventTrigger receives a pointer click aimed at the object's
                // own position, with both the current and press raycasts pointing at it.
                EventTrigger trigger = go.GetComponent<EventTrigger>() ?? throw new ArgumentException(path + " has no Button or EventTrigger");
                var data = new PointerEventData();
                data.pointerCurrentRaycast.gameObject = go;
                data.pointerCurrentRaycast.worldPosition = go.transform.position;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                trigger.OnPointerClick(data);
            });
        }

        static bool Shown(Transform t)
        {
            // The walk goes from the object up to its root. One CanvasGroup with blocksRaycasts
            // off anywhere above it, such as one set by SceneKit.Closed, hides it.
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }

        // A shown image stretched over its parent (anchors 0 to 1) takes the taps meant for the siblings drawn before it.
        static GameObject Cover(Transform t)
        {
            // At each level up, only the siblings after the object are checked, since they are
            // drawn later and lie on top of it.
            for (; t.parent != null; t = t.parent)
            {
                for (int i = t.GetSiblingIndex() + 1; i < t.parent.childCount; i++)
                {
                    GameObject sibling = t.parent.GetChild(i).gameObject;
                    var rect = (RectTransform)sibling.transform;
                    if (sibling.activeInHierarchy && sibling.GetComponent<Image>() != null && Shown(sibling.transform)
                        && rect.anchorMin == Vector2.zero && rect.anchorMax == new Vector2(1f, 1f))
                    {
                        return sibling;
                    }
                }
            }
            return null;
        }

        // The first segment is a root object's name or a component type's name; then child names or indexes.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // Any root of that name that holds the rest of the path; else the component type's object.
            GameObject found = EngineLoop.Roots().Where(r => r.name == parts[0] && r.activeInHierarchy).Select(r => Below(r, parts)).FirstOrDefault(go => go != null);
            if (found != null)
            {
                return found;
            }
            // The fallback takes the first segment as a type name: the game's assembly first, then
            // UnityEngine's types by short name. FindObjectOfType's object stands in for the root.
            Type type = Game.GetType(parts[0]) ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0]);
            return Below(type == null ? null : (Object.FindObjectOfType(type) as Component)?.gameObject, parts);
        }

        static GameObject Below(GameObject go, string[] parts)
        {
            foreach (string part in parts.Skip(1))
            {
                if (go == null)
                {
                    return null;
                }
                // A number below the child count picks a child by index, so "2" is the third
                // child. Any other segment is looked up by name.
                Transform t = int.TryParse(part, out int index) && index < go.transform.childCount
                    ? go.transform.GetChild(index)
                    : go.transform.Find(part);
                go = t?.gameObject;
            }
            return go;
        }

        void Show(string path)
        {
            if (path.Length > 0)
            {
                GameObject go = Find(path) ?? throw new ArgumentException("nothing at " + path);
                ShowTree(go, 0);
                return;
            }
            foreach (GameObject root in EngineLoop.Roots().Where(r => r.activeInHierarchy))
            {
                ShowTree(root, 0);
            }
        }

        static void ShowTree(GameObject go, int depth)
        {
            // Inactive objects are left out, together with their whole subtree.
            if (!go.activeInHierarchy)
            {
                return;
            }
            // Each depth indents by two spaces, and newlines in texts are escaped, so each object
            // prints as one line.
            string line = new string(' ', depth * 2) + go.name;
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                line += " \"" + text.text.Replace("\n", "\\n") + "\"";
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
            {
                line += " [" + image.sprite.name + "]";
            }
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && animator.triggers.Count > 0)
            {
                // Only the last trigger in the list is shown.
                line += " (" + animator.triggers[animator.triggers.Count - 1] + ")";
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                // The slider value prints in invariant culture, so "0.5" appears the same under
                // any locale.
                line += " <" + slider.value.ToString(CultureInfo.InvariantCulture) + ">";
            }
            Print(line);
            foreach (Transform child in go.transform)
            {
                ShowTree(child.gameObject, depth + 1);
            }
        }
    }
}
