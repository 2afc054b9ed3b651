using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AssemblyCSharp;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part, as the Unity player and the devices would do it: loading the scenes, running
/// frames, passing on taps, keys, contacts and the opponent's messages. The REPL and the tests use
/// these same helpers.
/// </summary>
public static class Host
{
    /// <summary>A fresh engine with the preferences read from the file (none: in memory), then the
    /// Menu scene and its first frame.</summary>
    public static void Start(string prefsFile)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = prefsFile;
        PlayerPrefs.Load();
        RealTimeMultiplayerClient.Seat = 0;
        PlayGamesPlatform.Restart();
        Scenes.Register();
        Engine.LoadScene("Menu");
        Frames(1);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame(1f / 60);
    }

    public static void Seconds(float s) => Frames((int)Math.Ceiling(s * 60 - 0.001));

    /// <summary>Any loaded object, inactive ones too; a step after the first may be a child index.</summary>
    public static GameObject Find(string path)
    {
        string[] steps = path.Split('/');
        foreach (var g in Engine.Loaded.Where(g => g.name == steps[0]).OrderBy(g => g.transform.parent != null))
        {
            Transform t = g.transform;
            foreach (string s in steps.Skip(1))
            {
                if (t == null) break;
                t = int.TryParse(s, out int i) ? (i < t.childCount ? t.GetChild(i) : null) : t.Find(s);
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>Player p's tank i in the battle.</summary>
    public static GameObject Tank(int player, int index) => GameManager.getInstance.playersList[player].tanks[index];

    /// <summary>A click on a button: when it is active and interactable, its onClick listeners run (an
    /// exception is logged, as the event system does).</summary>
    public static void Click(string path)
    {
        var button = Find(path).GetComponent<Button>();
        if (!button.interactable || !button.enabled || !button.gameObject.activeInHierarchy) return;
        try { button.onClick.Invoke(); }
        catch (Exception e) { UnityEngine.Debug.LogException(e); }
    }

    /// <summary>A finger down on a control (a path): the event system's pointer down, which selects an
    /// interactable control and runs its EventTrigger's PointerDown entries; nothing when a canvas
    /// group blocks raycasts to it.</summary>
    public static void Press(string path)
    {
        var control = Find(path);
        for (var t = control.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts) return;
            if (group != null && group.ignoreParentGroups) break;
        }
        if (control.activeInHierarchy)
            ExecuteEvents.Execute(control, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
    }

    /// <summary>The finger lifted from a pressed control: its pointer up, wherever the raycasts go.</summary>
    public static void Release(string path) =>
        ExecuteEvents.Execute(Find(path), new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);

    /// <summary>A tap on the screen: a touch and a mouse press for one frame, their release the next.</summary>
    public static void Tap()
    {
        var at = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.Set(new[] { new UnityEngine.Touch { position = at, phase = TouchPhase.Began } }, new[] { KeyCode.Mouse0 }, null);
        Frames(1);
        Input.Set(new[] { new UnityEngine.Touch { position = at, phase = TouchPhase.Ended } }, null, new[] { KeyCode.Mouse0 });
        Frames(1);
    }

    /// <summary>One frame with these touches (a drag, a pinch, a touch on the map).</summary>
    public static void Touches(params UnityEngine.Touch[] touches)
    {
        Input.Set(touches, null, null);
        Frames(1);
    }

    /// <summary>A key pressed for one frame and released the next.</summary>
    public static void Key(KeyCode key)
    {
        Input.Set(null, new[] { key }, null);
        Frames(1);
        Input.Set(null, null, new[] { key });
        Frames(1);
    }

    /// <summary>A collision between two objects (paths or objects): Enter, then Stay, on both sides;
    /// leave: true ends it (Exit). False when the physics ignores the pair.</summary>
    public static bool Touch(object a, object b, bool leave = false) => Contact(a, b, false, leave);

    /// <summary>A trigger contact between two objects, as Touch.</summary>
    public static bool Trigger(object a, object b, bool leave = false) => Contact(a, b, true, leave);

    static bool Contact(object a, object b, bool trigger, bool leave)
    {
        Collider2D ca = Collider(a), cb = Collider(b);
        if (leave) return Physics2D.Contact(ca, cb, trigger, "Exit");
        return Physics2D.Contact(ca, cb, trigger, "Enter") && Physics2D.Contact(ca, cb, trigger, "Stay");
    }

    static Collider2D Collider(object o)
    {
        GameObject g = o as GameObject ?? (o as Component)?.gameObject ?? Find((string)o);
        return g?.GetComponent<Collider2D>() ?? throw new ArgumentException("no collider at " + o);
    }

    /// <summary>The app sent to the background (true) or brought back (false).</summary>
    public static void Pause(bool paused) => Engine.ApplicationPause(paused);

    /// <summary>This player's seat (0 or 1) in the next online room.</summary>
    public static void Seat(int seat) => RealTimeMultiplayerClient.Seat = seat;

    /// <summary>The opponent's message: chars and small ints as bytes, floats as their 4 bytes.</summary>
    public static void Receive(params object[] parts)
    {
        var bytes = new List<byte>();
        foreach (var p in parts)
        {
            if (p is float f) bytes.AddRange(BitConverter.GetBytes(f));
            else bytes.Add(Convert.ToByte(p));
        }
        PlayGamesPlatform.Instance.RealTime.Receive(bytes.ToArray());
    }

    /// <summary>The opponent drops out of the room.</summary>
    public static void Disconnect() => PlayGamesPlatform.Instance.RealTime.OpponentLeaves();

    /// <summary>The messages this player sent: the first byte as a letter, the rest as numbers.</summary>
    public static List<string> Sent() =>
        PlayGamesPlatform.Instance.RealTime.Sent.Select(m => (char)m[0] + string.Concat(m.Skip(1).Select(x => " " + x))).ToList();

    /// <summary>An object (path or object): whether active, its components' public state, its children.</summary>
    public static string Show(object o)
    {
        GameObject g = o as GameObject ?? (o as Component)?.gameObject ?? Find((string)o);
        if (g == null) return "not found: " + o;
        var lines = new List<string> { g.name + (g.activeInHierarchy ? "" : " (inactive)") + " tag=" + g.tag + " layer=" + g.layer + " at " + g.transform.position };
        foreach (var c in g.GetComponents<Component>().Where(c => !(c is Transform)))
            lines.Add("  " + c.GetType().Name + " " + State(c));
        lines.Add("  children: " + string.Join(", ", g.transform.Cast<Transform>().Select(t => t.name + (t.gameObject.activeSelf ? "" : "(off)"))));
        return string.Join("\n", lines);
    }

    static string State(Component c)
    {
        var parts = new List<string>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
        for (Type t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (var f in t.GetFields(flags | BindingFlags.DeclaredOnly))
                parts.Add(f.Name + "=" + Text(f.GetValue(c)));
            foreach (var p in t.GetProperties(flags | BindingFlags.DeclaredOnly).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                try { parts.Add(p.Name + "=" + Text(p.GetValue(c))); }
                catch (Exception) { }
            }
        }
        return string.Join(" ", parts);
    }

    /// <summary>A value as the REPL prints it: objects by name, lists by their items.</summary>
    public static string Text(object v)
    {
        switch (v)
        {
            case null: return "null";
            case string s: return s;
            case UnityEngine.Object o: return o == null ? "null" : o.name;
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case IDictionary d: return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Text(d[k]))) + "}";
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Take(20).Select(Text)) + "]";
            default: return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
