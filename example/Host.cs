/*
 * Does for the game what the engine would here: it maps scene and prefab names to builder methods
 * for EngineHost, builds objects and fills their serialized fields, advances frames of a fixed
 * 1/30 s, and turns text command lines into player actions. Register must run before Start,
 * because Start loads the first scene through the builders that Register installs. Each command
 * line goes through Exec, then Split, then Run, and every command except wait is followed by one
 * frame so its effects happen before the next line. Find and Show share one path format, so a path
 * that show prints can be passed back to click, type or call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host: what Unity does for the game here (scenes, prefabs, frames, the player's touches as commands).
public static class Host
{
    /// <summary>
    /// Scene name to builder. Register fills it, and EngineHost.SceneBuilder looks names up here,
    /// so a scene that is not listed only prints "host: no scene" and builds nothing.
    /// </summary>
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
    /// <summary>
    /// Prefab path to builder. A path with no entry hands null back to EngineHost.PrefabBuilder.
    /// </summary>
    public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
    /// <summary>
    /// One frame in seconds. Frames counts whole steps of this size, so one second of waiting is 30
    /// frames.
    /// </summary>
    public const float Step = 1f / 30;
    /// <summary>
    /// When true, Frames sleeps to keep each frame on the wall clock. When false, frames run back
    /// to back as fast as the code allows.
    /// </summary>
    public static bool RealTime;
    /// <summary>
    /// The wall-clock time the next frame is due. It advances one Step per frame while RealTime is
    /// on.
    /// </summary>
    static DateTime clock = DateTime.UtcNow;

    /// <summary>
    /// Must run before Start. It fills Scenes, lets MatchRegistry add the match's entries, and
    /// installs the two lookups that EngineHost calls when the game loads a scene or a prefab.
    /// </summary>
    public static void Register()
    {
        Scenes["UILoadingScene"] = UILoadingScene.Build;
        Scenes["UIHome"] = UIHome.Build;
        Scenes["SkinEditorScene"] = SkinEditorScene.Build;
        // The developers' ad test screen: no scene of the game leads to it; start it with `dotnet run --project example UnityADSDemo`.
        Scenes["UnityADSDemo"] = () => Obj("UnityADSDemo", null, typeof(UnityADSDirector), typeof(UnityADSDemo)).SetActive(true);
        MatchRegistry.RegisterMatch();
        EngineHost.SceneBuilder = name =>
        {
            if (Scenes.TryGetValue(name, out var build)) build();
            else Console.WriteLine("host: no scene " + name);
        };
        EngineHost.PrefabBuilder = path => Prefabs.TryGetValue(path, out var build) ? build() : null;
    }

    // ---- building ----
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        // Builds a named object with the given components and returns it.
        var go = new GameObject(name);
        // An object with no parent starts inactive, so the caller can add parts and set fields
        // before switching it on with SetActive(true). One with a parent takes its place under
        // that parent with its local coordinates kept, because worldPositionStays is false.
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Builds a prefab template through EngineHost.NewPrefab and adds the components. The state the
    /// template starts in is whatever NewPrefab gives it.
    /// </summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = EngineHost.NewPrefab(name);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Label, Btn, Tgl and Field each build an object with one UI component and attach the optional
    /// callback. With a null parent the object starts inactive, like any Obj.
    /// </summary>
    public static Text Label(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        var b = Obj(name, parent, typeof(Button)).GetComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Toggle Tgl(string name, Transform parent, UnityAction<bool> onChange = null)
    {
        var t = Obj(name, parent, typeof(Toggle)).GetComponent<Toggle>();
        if (onChange != null) t.onValueChanged.AddListener(onChange);
        return t;
    }

    public static InputField Field(string name, Transform parent, UnityAction<string> onChange = null)
    {
        var f = Obj(name, parent, typeof(InputField)).GetComponent<InputField>();
        if (onChange != null) f.onValueChanged.AddListener(onChange);
        return f;
    }

    /// <summary>
    /// Connects a control to target.method through a HostCall on the control's own object, so
    /// copying the object copies the call with it. A control that is not a Button, Toggle or
    /// InputField gets the HostCall but no listener.
    /// </summary>
    public static void Listen(Component control, Component target, string method, Object arg = null)
    {
        var c = control.gameObject.AddComponent<HostCall>();
        c.target = target; c.method = method; c.arg = arg;
        if (control is Button b) b.onClick.AddListener(c.Call);
        else if (control is Toggle t) t.onValueChanged.AddListener(c.Call);
        else if (control is InputField f) f.onValueChanged.AddListener(c.Call);
    }

    /// <summary>
    /// Field types that Wire fills with a concrete component: a Graphic or MaskableGraphic field
    /// gets an Image, a Selectable gets a Button, a Renderer gets a MeshRenderer and a Collider
    /// gets a BoxCollider. Any other type is added as it stands.
    /// </summary>
    static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
    {
        { typeof(Renderer), typeof(MeshRenderer) }, { typeof(Collider), typeof(BoxCollider) },
        { typeof(Graphic), typeof(Image) }, { typeof(MaskableGraphic), typeof(Image) }, { typeof(Selectable), typeof(Button) },
    };

    /// <summary>
    /// Gives each empty serialized object field of component a new child named after the field, and
    /// returns the same component so calls can be chained. Fields already set and fields named in
    /// skip are left alone, which is why builders fill some fields first and call Wire afterwards.
    /// Arrays and lists are never filled here, since their type is neither GameObject nor a
    /// Component. Example: an empty public Text titleText gets a child "titleText" carrying a Text.
    /// </summary>
    public static T Wire<T>(T component, params string[] skip) where T : Component
    {
        // Walks from the runtime type up through its base classes and stops at the first type
        // whose namespace starts with UnityEngine, or one in the Photon namespace, so fields of
        // those classes are never touched. DeclaredOnly keeps each field to the class that
        // declares it, so no field is visited twice.
        for (var type = component.GetType(); type != null && !(type.Namespace ?? "").StartsWith("UnityEngine") && type.Namespace != "Photon"; type = type.BaseType)
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ft = f.FieldType;
                // The serialization rule: a public field counts unless it is marked NonSerialized
                // or HideInInspector, and a non-public field counts only with SerializeField.
                bool serialized = f.IsPublic ? f.GetCustomAttribute<NonSerializedAttribute>() == null && f.GetCustomAttribute<HideInInspector>() == null
                                             : f.GetCustomAttribute<SerializeField>() != null;
                if (!serialized || skip.Contains(f.Name) || f.GetValue(component) as Object != null) continue;
                // Only GameObject fields and component types from UnityEngine namespaces are
                // built. A field typed as one of the game's own scripts, or as a type with no
                // namespace, stays null.
                if (ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && ft.Namespace != null && ft.Namespace.StartsWith("UnityEngine"))) continue;
                // Because a parent is given, the child is active under the component's object as
                // soon as Obj returns it.
                var go = Obj(f.Name, component.transform);
                // A Transform field gets the new child's own Transform instead of an added
                // component.
                if (ft == typeof(GameObject)) f.SetValue(component, go);
                else if (ft == typeof(Transform)) f.SetValue(component, go.transform);
                else f.SetValue(component, go.AddComponent(concrete.TryGetValue(ft, out var c) ? c : ft));
            }
        return component;
    }

    // ---- running ----
    public static void Start(string firstScene)
    {
        // Loading goes through the SceneBuilder that Register installed. The two frames that
        // follow give the new scene's objects time to start.
        Application.LoadLevel(firstScene);
        Frames(2 * Step);
    }

    public static void Frames(float seconds)
    {
        // Rounds seconds to whole frames, with at least one: 0.5 s gives 15 frames and 0.01 s
        // gives 1.
        for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / Step)); i < n; i++)
        {
            // A failing frame is printed and the loop goes on. The inner exception's message is
            // shown when there is one, since calls made through reflection wrap the real error.
            try { EngineHost.Frame(Step); }
            catch (Exception e) { Console.WriteLine("host: frame error: " + (e.InnerException ?? e).Message); }
            if (!RealTime) continue;
            // Each frame is due one Step after the last, and sleeping until then keeps 30 frames a
            // second. When the loop is more than a second behind, the due time jumps to now
            // instead of running frames back to back to catch up.
            clock = clock.AddSeconds(Step);
            var late = clock - DateTime.UtcNow;
            if (late > TimeSpan.Zero) Thread.Sleep(late);
            else if (late < TimeSpan.FromSeconds(-1)) clock = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Runs one command line and returns what to print, or null for a blank line or a "#" comment.
    /// No frame runs for those two.
    /// </summary>
    public static string Exec(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return null;
        var words = Split(line);
        // rest keeps the raw text after the command word, quotes included, for the commands that
        // read the rest of the line (type, gui, prefs).
        string cmd = words[0], rest = line.Substring(cmd.Length).Trim();
        try
        {
            string result = Run(cmd, words, rest);
            // One frame after each command lets its effects happen before the next line; wait has
            // already run its own frames. A command that throws runs no frame and returns only the
            // first line of its base exception.
            if (cmd != "wait") Frames(Step);
            return result;
        }
        catch (Exception e) { return cmd + ": error: " + e.GetBaseException().ToString().Split('\n')[0].Trim(); }
    }

    /// <summary>
    /// Runs one command chosen by its first word. w holds the words as Split made them, so w[1] is
    /// the first argument, and a missing one throws and becomes an error line in Exec.
    /// </summary>
    static string Run(string cmd, List<string> w, string rest)
    {
        switch (cmd)
        {
            case "wait":
                float s = float.Parse(w[1], CultureInfo.InvariantCulture);
                Frames(s);
                return "waited " + w[1] + " s, scene " + Application.loadedLevelName;
            case "call": return Call(w);
            case "click":
                {
                    var b = Need(w[1]).GetComponent<Button>();
                    if (b == null) return "click: no Button on " + w[1];
                    // Refuses a button that a player could not press: one that is disabled, not
                    // interactable, or under an inactive parent. Otherwise onClick runs just as it
                    // would for a tap.
                    if (!b.interactable || !b.enabled || !b.gameObject.activeInHierarchy) return "click: " + w[1] + " not interactable";
                    b.onClick.Invoke();
                    return "clicked " + w[1];
                }
            case "toggle":
                {
                    var t = Need(w[1]).GetComponent<Toggle>();
                    if (t == null) return "toggle: no Toggle on " + w[1];
                    // "on" or "true" sets the toggle, any other word clears it, and with no word
                    // it flips.
                    t.isOn = w.Count > 2 ? w[2] == "on" || w[2] == "true" : !t.isOn;
                    return "toggle " + w[1] + " is " + (t.isOn ? "on" : "off");
                }
            case "type":
                {
                    var path = w[1];
                    var f = Need(path).GetComponent<InputField>();
                    if (f == null) return "type: no InputField on " + path;
                    // Takes the text from the raw line after the path, so spaces inside it
                    // survive, then strips one pair of surrounding quotes. For example, type
                    // Canvas/Name "a b" sets the text to a b.
                    string text = rest.Substring(rest.IndexOf(path, StringComparison.Ordinal) + path.Length).Trim();
                    if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
                    f.text = text;
                    return "typed " + path + " = \"" + f.text + "\"";
                }
            case "move":
                {
                    var go = Need(w[1]);
                    // Sets a world position. Each coordinate is parsed with the invariant culture,
                    // so the decimal mark is a dot.
                    go.transform.position = new Vector3(F(w[2]), F(w[3]), F(w[4]));
                    return "moved " + w[1] + " to " + go.transform.position;
                }
            case "turn":
                {
                    var go = Need(w[1]);
                    // Sets only the yaw; any tilt or roll the object had is replaced by zero.
                    go.transform.rotation = Quaternion.Euler(0, F(w[2]), 0);
                    return "turned " + w[1] + " to " + w[2];
                }
            case "touch":
                // With fewer than two coordinates the touch list is emptied and the finger lifts.
                // The optional phase is a TouchPhase name matched without regard to case, and it
                // defaults to Began.
                Input.SetTouches(w.Count < 3 ? new Touch[0] : new[] { new Touch { position = new Vector2(F(w[1]), F(w[2])), phase = w.Count > 3 ? (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3], true) : TouchPhase.Began } });
                return w.Count < 3 ? "touch lifted" : "touch at " + w[1] + " " + w[2];
            case "press":
                {
                    var et = Need(w[1]).GetComponent<UnityEngine.EventSystems.EventTrigger>();
                    if (et == null) return "press: no EventTrigger on " + w[1];
                    if (!et.gameObject.activeInHierarchy) return "press: " + w[1] + " not shown";
                    // Down unless a second word other than "on" is given. Each press passes a
                    // fresh PointerEventData.
                    bool down = w.Count < 3 || w[2] == "on";
                    if (down) et.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
                    else et.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
                    return "press " + w[1] + (down ? " down" : " up");
                }
            case "button":
                // Same rule as press: the button is down unless a word other than "on" follows its
                // name.
                Input.SetButton(w[1], w.Count < 3 || w[2] == "on");
                return "button " + w[1] + " " + (w.Count < 3 || w[2] == "on" ? "down" : "up");
            case "gui":
                GUI.pressed = rest;
                return "gui " + rest + " pressed";
            case "show": return Show();
            case "prefs": return "prefs " + rest + " = " + Pref(rest);
            case "urls": return "urls: " + string.Join(" | ", EngineHost.OpenedUrls);
        }
        return "unknown command " + cmd;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Reads a PlayerPrefs value whatever type it was stored as, trying string, then int, then
    /// float. A string read of a key stored as another type returns the default, which is the
    /// sentinel here. An int read that finds no int gives int.MinValue, and the float is read last.
    /// A key holding 3 prints 3, and one holding abc prints "abc" with quotes.
    /// </summary>
    static string Pref(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return "(none)";
        const string none = "\u0001none";
        string s = PlayerPrefs.GetString(key, none);
        if (s != none) return "\"" + s + "\"";
        int i = PlayerPrefs.GetInt(key, int.MinValue);
        return i != int.MinValue ? i.ToString() : PlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits on spaces outside double quotes. The quote marks themselves are dropped, runs of
    /// spaces give no empty words, but "" gives one empty word. Example: type a "x y" becomes
    /// [type, a, x y].
    /// </summary>
    static List<string> Split(string line)
    {
        var list = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (c == ' ' && !quoted) { if (any) list.Add(sb.ToString()); sb.Clear(); any = false; }
            else { sb.Append(c); any = true; }
        }
        if (any) list.Add(sb.ToString());
        return list;
    }

    // ---- objects ----
    public static GameObject Find(string path)
    {
        // A path has the form Root/Child/... and uses the same segments that show prints. With
        // LocalPlayer as the first segment, the search starts only from this client's player
        // object, whatever its name. A single name goes to GameObject.Find.
        var parts = path.Split('/');
        // "LocalPlayer": this client's own player (the other players' copies have the same name)
        var me = parts[0] == "LocalPlayer" && JBRoomLogic.mInstance != null ? JBRoomLogic.mInstance.localPlayer : null;
        if (parts.Length == 1) return me ?? GameObject.Find(path);
        // Tries every transform whose name matches the first segment and returns the first one
        // under which all later segments resolve. A same-named object that lacks the child
        // therefore does not end the search.
        foreach (var t in me != null ? new[] { me.transform } : Object.FindObjectsOfType<Transform>())
        {
            if (t.name != parts[0] && me == null) continue;
            var c = t;
            for (int i = 1; i < parts.Length && c != null; i++) c = Child(c, parts[i]);
            if (c != null) return c.gameObject;
        }
        return null;
    }

    // a path segment: a child's name, or name#index for one of several children of that name (as show prints them)
    static Transform Child(Transform t, string part)
    {
        // The number after the last "#" is the child's index among all its siblings, the same
        // index Walk prints, so Item#3 means GetChild(3). An index past the last child gives null,
        // and the path fails.
        int hash = part.LastIndexOf('#');
        if (hash < 0) return t.Find(part);
        int i = int.Parse(part.Substring(hash + 1));
        return i < t.childCount ? t.GetChild(i) : null;
    }

    /// <summary>
    /// Turns a missing object into an exception, which Exec prints as an error line.
    /// </summary>
    static GameObject Need(string path) => Find(path) ?? throw new Exception("no object " + path);

    /// <summary>
    /// Searches every loaded assembly and returns the first type whose full or short name matches.
    /// A short name shared by two types therefore resolves to whichever is met first.
    /// </summary>
    static Type FindType(string name)
    {
        foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            foreach (var t in a.GetTypes())
                if (t.FullName == name || t.Name == name) return t;
        throw new Exception("no type " + name);
    }

    /// <summary>
    /// Runs call [path:]Type.Member args. With no args, a field or property of that name is read
    /// and printed; otherwise the first method with that name and that many parameters is invoked.
    /// An instance member acts on the Type component of the object at path, or on the first live
    /// object of that type when no path is given. Example: call
    /// Canvas/UIChatManager:UIChatManager.chatNode prints the name of the object held in that
    /// field.
    /// </summary>
    static string Call(List<string> w)
    {
        string spec = w[1];
        GameObject on = null;
        int colon = spec.LastIndexOf(':');
        // Only a colon after the first character splits off a path; a leading colon does not.
        if (colon > 0) { on = Need(spec.Substring(0, colon)); spec = spec.Substring(colon + 1); }
        int dot = spec.LastIndexOf('.');
        var type = FindType(spec.Substring(0, dot));
        string name = spec.Substring(dot + 1);
        var args = w.Skip(2).ToList();
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        // a field or property (no args) reads what an object reports, e.g. the material a preview wears
        var member = args.Count == 0 ? type.GetField(name, all) as MemberInfo ?? type.GetProperty(name, all) : null;
        // A property is read through its getter. With args, overloads are told apart only by their
        // parameter count.
        var m = member is PropertyInfo p ? p.GetMethod : type.GetMethods(all).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Count);
        if (m == null && !(member is FieldInfo)) throw new Exception("no method " + spec + " with " + args.Count + " args");
        // A field has no method to ask, so whether it is static comes from the field itself.
        bool isStatic = m?.IsStatic ?? ((FieldInfo)member).IsStatic;
        object target = null;
        if (!isStatic)
        {
            target = on != null ? on.GetComponent(type) : Object.FindObjectsOfType(type).FirstOrDefault();
            // If no object is found, or the named object has no component of that type, this is an
            // error rather than a call on null.
            if (target as Object == null) throw new Exception("no live " + type.Name + (on != null ? " on " + on.name : ""));
        }
        if (m == null) return spec + " = " + Value(((FieldInfo)member).GetValue(target));
        if (member != null) return spec + " = " + Value(m.Invoke(target, null));
        var ps = m.GetParameters();
        var values = new object[args.Count];
        // Each argument word is converted to its parameter's type by Convert.
        for (int i = 0; i < args.Count; i++) values[i] = Convert(args[i], ps[i].ParameterType);
        var r = m.Invoke(target, values);
        // A method that returns a value prints it after an arrow; a void method prints only that
        // it was called.
        return "called " + spec + (m.ReturnType == typeof(void) ? "" : " -> " + r);
    }

    /// <summary>
    /// Formats a value for output. A Unity object is shown by its name, by its type name when the
    /// name is empty, or as "null" when it is gone. A collection other than a string becomes a
    /// bracketed list of its items, each formatted the same way. An object whose ToString gives
    /// only its type name is shown as its public fields in braces. Anything else uses ToString.
    /// </summary>
    static string Value(object v) => v is Object o ? (o == null ? "null" : o.name != "" ? o.name : o.GetType().Name) : v is System.Collections.IEnumerable e && !(v is string)
        ? "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]" : v != null && v.ToString() == v.GetType().FullName // a plain data object: its fields
        ? "{" + string.Join(", ", v.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Value(f.GetValue(v)))) + "}" : v?.ToString() ?? "null";

    static object Convert(string s, Type t)
    {
        if (s.StartsWith("@"))
        {
            var go = Need(s.Substring(1));
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.transform;
            return go.GetComponent(t);
        }
        if (t == typeof(string)) return s;
        if (t == typeof(Vector3)) { var v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); return new Vector3(v[0], v[1], v[2]); }
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    // ---- what the screen shows ----
    static bool Panel(string n) => n.StartsWith("Canvas") || n.EndsWith("Panel") || n.EndsWith("Node") || n.EndsWith("Obj") || n.EndsWith("Dialog") || n.EndsWith("Tips");

    /// <summary>
    /// Prints the scene name, the open panels (active objects whose names Panel matches), the
    /// toggles that are on, any GUI items shown, and then one line for each visible text, sprite or
    /// partial fill. The roots are all parentless transforms, each walked once.
    /// </summary>
    public static string Show()
    {
        var roots = new List<Transform>();
        foreach (var t in Object.FindObjectsOfType<Transform>())
            if (t.parent == null && !roots.Contains(t)) roots.Add(t);
        var panels = new List<string>();
        var on = new List<string>();
        var texts = new List<string>();
        foreach (var r in roots) Walk(r, r.name, panels, on, texts);
        return "scene " + Application.loadedLevelName + "\n  open: " + string.Join(", ", panels)
            + "\n  on: " + string.Join(", ", on) + (GUI.shown.Count > 0 ? "\n  gui: " + string.Join(", ", GUI.shown) : "")
            + string.Concat(texts.Select(x => "\n  " + x));
    }

    static void Walk(Transform t, string path, List<string> panels, List<string> on, List<string> texts)
    {
        // An inactive object hides its whole subtree, so nothing under it is listed.
        if (!t.gameObject.activeInHierarchy) return;
        if (Panel(t.name)) panels.Add(path);
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null && toggle.isOn) on.Add(path);
        var text = t.GetComponent<Text>();
        // Newlines in the text are escaped so each entry stays on one output line.
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) texts.Add(path + ": \"" + text.text.Replace("\n", "\\n") + "\"");
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) texts.Add(path + ": [" + image.sprite.name + "]");
        // Only a fill below 1 is listed, with two decimals, for example fill 0.25.
        if (image != null && image.enabled && image.fillAmount < 1f) texts.Add(path + ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        for (int i = 0; i < t.childCount; i++)
        {
            var c = t.GetChild(i);
            // Siblings that share a name get "#" plus their child index, which is the form Child
            // reads back. Three children named Item print as Item#0, Item#1 and Item#2, while a
            // unique name stays plain.
            int same = 0;
            for (int j = 0; j < t.childCount; j++) if (t.GetChild(j).name == c.name) same++;
            Walk(c, path + "/" + c.name + (same > 1 ? "#" + i : ""), panels, on, texts);
        }
    }
}
