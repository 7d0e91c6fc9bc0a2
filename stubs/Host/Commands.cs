// Stand-in for the Unity player: the player's commands (what a tap, a drag or a look at the screen would do).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GolfHost
{
    public static class Commands
    {
        public static string Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "screen": return Screen();
                case "tap": return Tap(words[1], words[2], words.Skip(3).ToArray());
                case "click": return Click(words[1], words[2]);
                case "set": return Set(words[1], words[2], string.Join(" ", words.Skip(3)));
                case "drag": return Drag(Num(words[1]), Num(words[2]), Num(words[3]), Num(words[4]), words.Length > 5 ? Num(words[5]) : 0.5f);
                case "key": return Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                case "wait": Game.Run(Num(words[1])); return "ok";
                case "pause": EngineLoop.Pause(Num(words[1])); Game.Run(0.1f); return "ok";
                case "log": EngineLoop.ShowLogs = words[1] == "on"; return "ok";
                default: return "commands: screen | tap <UIClass> <Method> [args] | click <UIClass> <widget> | set <UIClass> <field> <text> | drag <x1> <y1> <x2> <y2> [seconds] | key <KeyCode> | wait <seconds> | pause <seconds> | log on|off | quit";
            }
        }

        static float Num(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        // The active UI objects, top first, each with the texts of its active Text and InputField widgets.
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            if (BackButtonManager.Instance != null && BackButtonManager.Instance.QuitDialog != null)
            {
                sb.AppendLine("[quit dialog] " + BackButtonManager.Instance.QuitDialog);
            }
            foreach (UIObject ui in ActiveUI())
            {
                sb.AppendLine("[" + ui.GetType().Name + "]");
                foreach (Component widget in ui.GetComponentsInChildren<Component>(false))
                {
                    string text = widget is InputField ? ((InputField)widget).text : widget is Text ? ((Text)widget).text : null;
                    if (!string.IsNullOrEmpty(text) && OwnedBy(widget, ui))
                    {
                        sb.AppendLine("  " + Holder(widget, ui) + widget.gameObject.name + ": " + text.Replace("\n", " "));
                    }
                }
            }
            return sb.Length == 0 ? "(nothing on screen)" : sb.ToString().TrimEnd();
        }

        // The game component a text belongs to inside the UI object (a list row, not a button of it), as `tap <Class>/<object>` names it.
        static string Holder(Component widget, UIObject ui)
        {
            for (Transform t = widget.transform; t != null && t != ui.transform; t = t.parent)
            {
                MonoBehaviour owner = t.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Assembly == typeof(UIObject).Assembly && !(c is Selectable));
                if (owner != null)
                {
                    return "(" + owner.GetType().Name + "/" + t.name + Rank(t) + ") ";
                }
            }
            return "";
        }

        // Rows of a list that share their name are told apart by their place among them: name#2.
        static string Rank(Transform t)
        {
            List<Transform> twins = t.parent == null ? new List<Transform>() : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).Where(c => c.name == t.name).ToList();
            return twins.Count > 1 ? "#" + (twins.IndexOf(t) + 1) : "";
        }

        // Texts of a UI object nested inside another UI object are listed under the inner one.
        static bool OwnedBy(Component widget, UIObject ui)
        {
            return widget.GetComponentInParent<UIObject>() == ui || widget.GetComponent<UIObject>() == ui;
        }

        public static List<UIObject> ActiveUI()
        {
            List<UIObject> list = new List<UIObject>();
            if (UIManager.Instance == null)
            {
                return list;
            }
            Transform canvas = UIManager.Instance.CanvasForeground;
            for (int i = canvas.childCount - 1; i >= 0; i--)
            {
                UIObject ui = canvas.GetChild(i).GetComponent<UIObject>();
                if (ui != null && ui.gameObject.activeInHierarchy)
                {
                    list.Add(ui);
                }
            }
            return list;
        }

        // <UIClass>, or <Class>/<object>[#n] for a component inside an active UI object (e.g. a list row).
        static Component Find(string uiClass)
        {
            string[] parts = uiClass.Split('/');
            Component ui = ActiveUI().SelectMany(o => o.GetComponentsInChildren<MonoBehaviour>(false)).FirstOrDefault(o => o.GetType().Name == parts[0] && (parts.Length == 1 || o.gameObject.name + Rank(o.transform) == parts[1] || o.gameObject.name == parts[1]));
            if (ui == null)
            {
                throw new Exception(uiClass + " is not on screen");
            }
            return ui;
        }

        static string Tap(string uiClass, string method, string[] args)
        {
            Component ui = Find(uiClass);
            MethodInfo m = ui.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                throw new Exception(uiClass + " has no public " + method + " with " + args.Length + " arguments");
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type t = ps[i].ParameterType;
                values[i] = t.IsEnum ? Enum.Parse(t, args[i], true) : Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
            }
            m.Invoke(ui, values);
            Game.Run(0.1f);
            return "ok";
        }

        static string Click(string uiClass, string widget)
        {
            Button button = Find(uiClass).GetComponentsInChildren<Button>(false).FirstOrDefault(b => b.gameObject.name == widget);
            if (button == null)
            {
                throw new Exception("no active button " + widget + " on " + uiClass);
            }
            // Only the button's own interactable flag is checked before onClick is called
            // directly; a Unity tap goes through Button.Press, which also refuses when a parent
            // CanvasGroup turns interaction off.
            if (!button.interactable)
            {
                throw new Exception(widget + " is not interactable");
            }
            button.onClick.Invoke();
            Game.Run(0.1f);
            return "ok";
        }

        static string Set(string uiClass, string field, string text)
        {
            InputField input = Find(uiClass).GetComponentsInChildren<InputField>(false).FirstOrDefault(b => b.gameObject.name == field);
            if (input == null)
            {
                throw new Exception("no active input field " + field + " on " + uiClass);
            }
            input.text = text;
            input.onEndEdit.Invoke(text);
            Game.Run(0.1f);
            return "ok";
        }

        // A key pressed for one frame, then released (e.g. Escape, the Android back key).
        static string Key(KeyCode key)
        {
            EngineLoop.SetKey(key, true);
            Game.Run(EngineLoop.FrameTime);
            EngineLoop.SetKey(key, false);
            Game.Run(0.1f);
            return "ok";
        }

        static string Drag(float x1, float y1, float x2, float y2, float seconds)
        {
            EngineLoop.SetPointer(new Vector2(x1, y1), true);
            Game.Run(EngineLoop.FrameTime);
            int frames = Math.Max(1, (int)(seconds / EngineLoop.FrameTime));
            for (int i = 1; i <= frames; i++)
            {
                EngineLoop.SetPointer(Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), (float)i / frames), true);
                Game.Run(EngineLoop.FrameTime);
            }
            EngineLoop.SetPointer(new Vector2(x2, y2), false);
            Game.Run(0.1f);
            return "ok";
        }
    }
}
