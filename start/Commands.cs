// The typed lines of the start, standing for the player's taps and keys:
//   call <Type.member.path.Method> [args]  calls a public method (the handler a button would call); an argument is a
//                                          path or a literal
//   tap <path>                             clicks the Button on that object
//   type <path> <text>                     types into the InputField on that object
//   key <KeyCode>                          presses a key for one frame
//   print <path>                           prints a value (a Text's text, an object's active state)
//   wait <seconds>                         holds the lines that follow for that long
//   server <userId|all> <event> [payload]  makes the server stand-in send an event
//   quit
// A path starts with a type of the game; its static members are read directly, else its scene instance's. A name that
// is no member of a scene object names the part of it that bears that name (a button only the inspector knows: MatchSummaryControl.pnlScore.Home0).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Commands
{
    readonly GameServer.Server server;
    float resumeAt;
    readonly System.Collections.Generic.Queue<string> held = new System.Collections.Generic.Queue<string>();

    public Commands(GameServer.Server server) { this.server = server; }

    /// <summary>Takes a typed line (or none) and runs the lines no wait holds.</summary>
    public void Run(string line)
    {
        if (line != null)
            held.Enqueue(line);
        while (held.Count > 0 && Time.realtimeSinceStartup >= resumeAt)
        {
            try { Execute(held.Dequeue().Trim()); }
            catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
        }
    }

    void Execute(string line)
    {
        var w = line.Split(' ', 2);
        string rest = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "call":
                var parts = rest.Split(' ');
                int dot = parts[0].LastIndexOf('.');
                object target = Resolve(parts[0].Substring(0, dot), out Type type);
                var method = type.GetMethods().First(m => m.Name == parts[0].Substring(dot + 1) && m.GetParameters().Length == parts.Length - 1);
                var args = method.GetParameters().Select((p, i) => Argument(parts[i + 1], p.ParameterType)).ToArray();
                Console.WriteLine("= " + method.Invoke(target, args));
                break;
            case "tap": Component(rest).GetComponent<Button>().onClick.Invoke(); break;
            case "type":
                var t = rest.Split(' ', 2);
                Component(t[0]).GetComponent<InputField>().text = t.Length > 1 ? t[1] : ""; break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); break;
            case "print": Console.WriteLine("= " + Show(Resolve(rest, out _))); break;
            case "wait": resumeAt = Time.realtimeSinceStartup + float.Parse(rest); break;
            case "server":
                var s = rest.Split(' ', 3);
                server.Push(s[0], s[1], s.Length > 2 ? s[2] : ""); break;
            case "quit": Application.Quit(); break;
            case "": break;
            default: Console.WriteLine("! unknown command " + w[0]); break;
        }
    }

    static GameObject Component(string path)
    {
        object o = Resolve(path, out _);
        return o as GameObject ?? ((Component)o).gameObject;
    }

    static string Show(object o)
    {
        switch (o)
        {
            case Text t: return t.text;
            case InputField f: return f.text;
            case GameObject g: return g.activeInHierarchy ? "shown" : "hidden";
            case IEnumerable e when !(o is string): return string.Join(", ", e.Cast<object>());
            default: return o?.ToString() ?? "null";
        }
    }

    object Argument(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type.IsPrimitive) return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        return Resolve(text, out _);
    }

    /// <summary>Type.member.member...: a member may be a field or property, [i] indexes a list.</summary>
    public static object Resolve(string path, out Type type)
    {
        var names = path.Split('.');
        type = typeof(GameControl).Assembly.GetType(names[0]) ?? throw new ArgumentException("no type " + names[0]);
        object value = null;
        for (int i = 1; i < names.Length; i++)
        {
            string name = names[i], index = null;
            int b = name.IndexOf('[');
            if (b >= 0) { index = name.Substring(b + 1, name.Length - b - 2); name = name.Substring(0, b); }
            var member = (MemberInfo)type.GetField(name) ?? type.GetProperty(name);
            if (member == null && (value is GameObject || value is Component))
            {
                value = ((value as GameObject)?.transform ?? ((Component)value).transform).GetComponentsInChildren<Transform>(true)
                    .FirstOrDefault(t => t.name == name)?.gameObject ?? throw new ArgumentException("no child " + name);
                type = typeof(GameObject);
                continue;
            }
            if (member == null)
                throw new ArgumentException("no member " + name);
            bool isStatic = member is FieldInfo f ? f.IsStatic : ((PropertyInfo)member).GetMethod.IsStatic;
            if (value == null && !isStatic)
                value = SceneRules.SceneInstance(type);
            value = member is FieldInfo fi ? fi.GetValue(isStatic ? null : value) : ((PropertyInfo)member).GetValue(isStatic ? null : value);
            if (index != null)
                value = value is IDictionary d ? d[index] : ((IList)value)[int.Parse(index)];
            type = value?.GetType() ?? (member as FieldInfo)?.FieldType ?? ((PropertyInfo)member).PropertyType;
        }
        if (names.Length == 1)
            value = SceneRules.SceneInstance(type);
        return value;
    }
}
