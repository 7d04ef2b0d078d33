/*
 * Drives the game from typed commands instead of a player. It registers each scene's builder under
 * a name, loads a starting scene, and then reads commands line by line. Each command finds objects
 * by name or hierarchy path and clicks, toggles, types into, presses or inspects them, and then
 * one frame of FrameTime is stepped. Object lookup goes through Named and Path, which compare a
 * name with either the object's own name or the tail of its slash-separated path from the root.
 * RegisterScenes must run before any command loads a scene by name, and Start does this itself.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: registers the scenes, steps frames, and turns typed commands into a player's taps.
/// </summary>
public static class Host
{
    /// <summary>
    /// Thirty frames per second: each command steps one frame of this length, and a real-time wait
    /// steps and sleeps in these units (33 ms each after the int cast of 33.3).
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>Registers every scene builder (tests call this too).</summary>
    public static void RegisterScenes()
    {
        // Each name here is what a "scene NAME" command or Start(NAME) must pass, matched exactly
        // as written.
        SceneManager.Register("SkinDemo", SkinDemoScene.Build);
        SceneManager.Register("HomeScene", HomeScene.Build);
        SceneManager.Register("GameSelectionScene", GameSelectionScene.Build);
        SceneManager.Register("GameScene", GameScene.Build);
        SceneManager.Register("PlayerMatchingScene", PlayerMatchingScene.Build);
        SceneManager.Register("ShooterHomeScene", ShooterHomeScene.Build);
        SceneManager.Register("ShooterGameScene", ShooterGameScene.Build);
    }

    public static void Start(string scene)
    {
        // Steps one frame after loading, so the new scene has run a frame before the first command
        // arrives.
        RegisterScenes();
        SceneManager.LoadScene(scene);
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>The program waits in real time too, so network answers arrive during a script's waits; tests don't.</summary>
    public static bool RealTime;

    static void Wait(float seconds)
    {
        // Without real time, the clock jumps by the whole wait at once. In real time it steps
        // frames and sleeps between them, and the 1e-4 margin keeps float drift from adding a
        // frame: a wait of 0.1 s steps three frames (t = 0, 0.033, 0.067), not four.
        if (!RealTime) { EngineLoop.Advance(seconds); return; }
        for (float t = 0; t < seconds - 1e-4f; t += FrameTime) {
            EngineLoop.Frame(FrameTime);
            System.Threading.Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    public static void Run(TextReader input)
    {
        string line;
        // Stops at the end of input or once EngineLoop.QuitRequested is true. Blank lines and
        // lines starting with # are skipped, and every other line is echoed with a "> " prefix
        // before it runs.
        while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null) {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Settings.Output("> " + line);
            Execute(line);
        }
    }

    /// <summary>Runs one command, then one frame.</summary>
    public static void Execute(string line)
    {
        // Splits off the first word only, so the argument keeps its inner spaces: "type Name Ann
        // Lee" gives the command "type" and the argument "Name Ann Lee".
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0]) {
            case "click": Click(arg); break;
            case "toggle": {
                // The last space separates the object from its state, so the object's name may
                // contain spaces: "toggle Sound On off" finds "Sound On" and turns it off. Any
                // word other than "on" turns the toggle off.
                int cut = arg.LastIndexOf(' ');
                Toggle t = Find(arg.Substring(0, cut))?.GetComponent<Toggle>();
                if (t == null) Settings.Output("no toggle " + arg.Substring(0, cut));
                else t.isOn = arg.Substring(cut + 1) == "on";
                break;
            }
            case "type": {
                // Here the first space separates the name from the text, so the text may contain
                // spaces: "type Name Ann Lee" sets Name's text to "Ann Lee". A bare name clears
                // the field.
                int cut = arg.IndexOf(' ');
                string name = cut < 0 ? arg : arg.Substring(0, cut);
                InputField field = Find(name)?.GetComponent<InputField>();
                if (field == null) Settings.Output("no input field " + name);
                else field.text = cut < 0 ? "" : arg.Substring(cut + 1);
                break;
            }
            case "press": Pointer(arg, true); break;
            case "release": Pointer(arg, false); break;
            // wait returns without the extra frame because Wait has already moved the clock, and
            // quit returns so that no frame follows it. The number is parsed with the invariant
            // culture, so "0.5" is read the same on every machine.
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return;
            case "show": Show(); break;
            case "inspect": Inspect(arg); break;
            case "scene": SceneManager.LoadScene(arg); break;
            case "pause": EngineLoop.Pause(true); break;
            case "resume": EngineLoop.Pause(false); break;
            case "quit": EngineLoop.Quit(); return;
            // An unknown command is reported and still gets its frame.
            default: Settings.Output("unknown command: " + words[0]); break;
        }
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>
    /// Matches the exact name, or a path suffix made of whole segments. For /Canvas/Panel/OK, the
    /// names "OK", "Panel/OK" and "/Canvas/Panel/OK" all match, but "nel/OK" does not, because of
    /// the slash added in front.
    /// </summary>
    static bool Named(GameObject go, string name) =>
        go.name == name || Path(go).EndsWith("/" + name.TrimStart('/'));

    /// <summary>
    /// Builds the path recursively from the root down, with each name preceded by a slash, e.g.
    /// /Canvas/Panel/OK.
    /// </summary>
    static string Path(GameObject go) => go.transform.parent == null ? "/" + go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>The first active object of that name or hierarchy path.</summary>
    public static GameObject Find(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => Named(g, name));

    public static void Click(string name)
    {
        // Takes the first match that can respond. An enabled, interactable Button is clicked
        // through onClick; otherwise an interactable Toggle flips. A match that is neither keeps
        // the search going, so a label with the same name does not hide the button.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) {
            if (!Named(t.gameObject, name)) continue;
            Button b = t.GetComponent<Button>();
            if (b != null && b.interactable && b.enabled) { b.onClick.Invoke(); return; }
            Toggle toggle = t.GetComponent<Toggle>();
            if (toggle != null && toggle.interactable) { toggle.isOn = !toggle.isOn; return; }
        }
        Settings.Output("nothing to click: " + name);
    }

    /// <summary>Pointer down or up on an object's handlers, so a button can be held across waits.</summary>
    public static void Pointer(string name, bool down)
    {
        GameObject go = Find(name);
        if (go == null) { Settings.Output("nothing to press: " + name); return; }
        // One empty event goes to every component on the object that implements the matching
        // handler; parents and children get nothing.
        var data = new PointerEventData();
        foreach (Component c in go.GetComponents<Component>()) {
            if (down && c is IPointerDownHandler d) d.OnPointerDown(data);
            if (!down && c is IPointerUpHandler u) u.OnPointerUp(data);
        }
    }

    public static void Show()
    {
        Settings.Output("scene: " + SceneManager.GetActiveScene().name);
        // Prints the active scene's name, then every enabled Text with non-empty text, under its
        // full path.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.enabled && !string.IsNullOrEmpty(t.text)) Settings.Output("  " + Path(t.gameObject) + ": " + t.text);
    }

    /// <summary>
    /// Member names that Inspect looks up by reflection on each component; a name a component lacks
    /// is left out of its line.
    /// </summary>
    static readonly string[] sShown = { "text", "sprite", "color", "fontSize", "font", "type", "fillAmount", "value", "isOn", "mute", "interactable", "enabled", "velocity", "currentState" };

    public static void Inspect(string name)
    {
        // Falls back to Resources.FindObjectsOfTypeAll, so inactive objects, which Find passes
        // over, can still be inspected.
        GameObject go = Find(name) ?? Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => Named(g, name));
        if (go == null) { Settings.Output("no object " + name); return; }
        Settings.Output(Path(go) + " active=" + go.activeInHierarchy + " position=" + go.transform.position + " rotation=" + go.transform.eulerAngles);
        foreach (Component c in go.GetComponents<Component>()) {
            if (c is Transform) continue;
            // A property wins over a field of the same name. Each member found becomes name=value,
            // in sShown's order, with the value formatted by Describe.
            var parts = sShown.Select(p => (p, (MemberInfo)c.GetType().GetProperty(p) ?? c.GetType().GetField(p)))
                .Where(x => x.Item2 != null)
                .Select(x => x.p + "=" + Describe(x.Item2 is PropertyInfo pi ? pi.GetValue(c) : ((FieldInfo)x.Item2).GetValue(c)));
            Settings.Output("  " + c.GetType().Name + " " + string.Join(" ", parts));
        }
    }

    /// <summary>
    /// A nameless sprite shows its text key when TextKey finds one, or else its size, like (64x32).
    /// A destroyed Unity object counts as null through its bool conversion. Floats get at most
    /// three decimals, so 0.33333 shows as 0.333 and 1 as 1.
    /// </summary>
    static string Describe(object value) => value switch {
        null => "null",
        Sprite s when s && s.name == "" && TextKey(s) != null => "text:" + TextKey(s),
        Sprite s when s && s.name == "" => "(" + s.rect.width + "x" + s.rect.height + ")",
        UnityEngine.Object o => o ? o.name : "null",
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        _ => value.ToString()
    };

    /// <summary>The key whose rectangle of the static text bitmap a sprite was cut at (RTTextScript), or null.</summary>
    public static string TextKey(Sprite s)
    {
        var helper = com.rt.androidunityplugintext.TextLibHelper.instance;
        // Only sprites cut from the helper's own texture are looked up. The key is the first
        // metadata entry whose dictionary holds x, y, width and height exactly equal to the
        // sprite's rect.
        if (helper == null || helper.tex != s.texture || helper.staticTextBitmapMeta == null) return null;
        return helper.staticTextBitmapMeta.FirstOrDefault(e => e.Value is System.Collections.Generic.Dictionary<string, object> r
            && new Rect(Convert.ToSingle(r["x"]), Convert.ToSingle(r["y"]), Convert.ToSingle(r["width"]), Convert.ToSingle(r["height"])).Equals(s.rect)).Key;
    }
}
