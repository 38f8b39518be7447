// The start: builds the level or the menu from the game's classes, then runs the commands read from
// standard input, one a line, doing the engine's part (frames and input) and no more.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a scene from the command line and drives it from a script read on standard input. Each
/// script line becomes input, frames or a direct call on the scene's components.
/// </summary>
public static class Program
{
    /// <summary>
    /// Numbers are parsed and printed with the invariant culture, so a script means the same on any
    /// machine: "0.5" is always one half, and rotations print with a point.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        // With no first argument the scene name is empty, which matches neither case and falls
        // through to the usage message.
        string scene = args.Length > 0 ? args[0] : "";
        // "level" alone or "level classic" passes true to the level builder and "level floating"
        // passes false. Any other second word is a usage error.
        if (scene == "level" && (args.Length < 2 || args[1] == "classic" || args[1] == "floating"))
            Engine.LoadScene(() => LevelScene.Build(args.Length < 2 || args[1] == "classic"));
        else if (scene == "menu")
            Engine.LoadScene(MenuScene.Build);
        else
        {
            // Usage goes to standard error, and exit code 2 marks a bad command line; a script
            // that runs to its end returns 0.
            Console.Error.WriteLine("usage: example level [classic|floating] | example menu");
            return 2;
        }
        // Two frames: every Start has run and the scene has begun.
        Engine.Run(2);
        string line;
        // Input is read until it ends, one command a line, and each command finishes, including
        // any frames it asks for, before the next line is read.
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, and dropping empty entries lets words be
            // separated by several spaces or tabs.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are script comments and are
            // skipped.
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            // A failing command is reported and the script goes on. Too few words give
            // IndexOutOfRangeException, bad numbers give FormatException and unknown names give
            // ArgumentException; the MissingMethodException and MissingFieldException thrown by
            // Call and Set are both MissingMemberException. Any other exception is not caught here
            // and ends Main.
            try { Execute(words); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is MissingMemberException || e is InvalidCastException)
            {
                Console.WriteLine("? " + line + ": " + e.Message);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps an exception thrown inside the called game method, so the inner
                // exception is printed whole, with its type and stack, not just its message.
                Console.WriteLine("? " + line + ": " + e.InnerException);
            }
        }
        return 0;
    }

    public static void Execute(string[] w)
    {
        // Each case reads its arguments by position. For example, "touch 0 began 120 80" feeds
        // finger 0 in the Began phase at (120, 80).
        switch (w[0])
        {
            case "frames":
                Engine.Run(int.Parse(w[1]));
                break;
            case "touch":
                // Phase names are parsed without regard to case, so "began" and "Began" both give
                // TouchPhase.Began.
                Input.Feed(int.Parse(w[1]), (TouchPhase)Enum.Parse(typeof(TouchPhase), w[2], true), new Vector2(Number(w[3]), Number(w[4])));
                break;
            case "mouse":
                // The third word is the button state: "up" releases it and any other word holds it
                // down, as in "mouse 10 20 down".
                Input.FeedMouse(new Vector2(Number(w[1]), Number(w[2])), w[3] != "up");
                break;
            case "key":
                // Key names are matched without regard to case.
                Input.FeedKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                break;
            case "button":
                Input.FeedButton(w[1]);
                break;
            case "axis":
                Input.FeedAxis(w[1], Number(w[2]));
                break;
            case "click":
                Click(Find(w[1]));
                break;
            case "call":
                // Every word after the method name is one argument, so the number of words decides
                // which method can match.
                Call(Find(w[1]), w[2], w.Skip(3).ToArray());
                break;
            case "set":
                Set(Find(w[1]), w[2], w[3]);
                break;
            case "show":
                Console.WriteLine(Show(Find(w[1])));
                break;
            default:
                // Main reports this as "? line: unknown command", and the script continues.
                throw new FormatException("unknown command");
        }
    }

    static float Number(string s) { return float.Parse(s, Invariant); }

    /// <summary>An object by name, active or not.</summary>
    public static GameObject Find(string name)
    {
        // An active object wins over an inactive one of the same name, and among several that
        // qualify the first in Engine.Objects is taken.
        GameObject go = Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? Engine.Objects.FirstOrDefault(o => o.name == name);
        // Thrown as ArgumentException, so Main reports an unknown name and the script goes on.
        if (go == null)
            throw new ArgumentException("no object named " + name);
        return go;
    }

    /// <summary>As the event system would: only an active, interactable button takes the click.</summary>
    public static void Click(GameObject go)
    {
        // Only the object itself is searched, not its children.
        Button button = go.GetComponent<Button>();
        if (button == null)
            throw new ArgumentException(go.name + " is not a button");
        // A button that cannot take the click prints a note instead of throwing, so a script may
        // try it and carry on.
        if (!button.isActiveAndEnabled || !button.interactable)
            Console.WriteLine(go.name + " is not clickable now");
        else
            button.onClick.Invoke();
    }

    static void Call(GameObject go, string method, string[] args)
    {
        // Components are tried in their order on the object, and the first one with a method of
        // that name and argument count is invoked; the search then stops.
        foreach (MonoBehaviour mb in Components<MonoBehaviour>(go))
        {
            // Non-public methods match too, so private handlers can be called directly.
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m != null)
            {
                // Each word is converted to its parameter's type by Convert. For a method taking
                // (int, bool), the words "2 true" become 2 and true.
                object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                object result = m.Invoke(mb, values);
                // A result is printed as "name = value", but void methods and methods returning an
                // IEnumerator print nothing.
                if (m.ReturnType != typeof(void) && !(result is System.Collections.IEnumerator))
                    Console.WriteLine(method + " = " + result);
                return;
            }
        }
        // MissingMethodException is a MissingMemberException, so Main reports it and continues.
        throw new MissingMethodException(go.name + " has no " + method + " taking " + args.Length);
    }

    static void Set(GameObject go, string member, string value)
    {
        foreach (MonoBehaviour mb in Components<MonoBehaviour>(go))
        {
            Type t = mb.GetType();
            // On each component a field is looked up before a property of the same name. A
            // property without a setter is passed over, and the search moves to the next
            // component.
            FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                f.SetValue(mb, Convert(value, f.FieldType));
                return;
            }
            if (p != null && p.CanWrite)
            {
                p.SetValue(mb, Convert(value, p.PropertyType));
                return;
            }
        }
        // This is also a MissingMemberException and is reported by Main.
        throw new MissingFieldException(go.name + " has no " + member);
    }

    /// <summary>The components on the object itself, not on its children.</summary>
    static T[] Components<T>(GameObject go)
    {
        var list = new System.Collections.Generic.List<T>();
        // The gathering includes inactive children and the object itself; the filter then keeps
        // only components whose own object is go.
        go.transform.GetComponentsInChildren(true, list);
        return list.Where(c => (c as Component).gameObject == go).ToArray();
    }

    static object Convert(string s, Type type)
    {
        // The order of checks matters. Strings pass through, enums and bools are parsed,
        // GameObject and component types are looked up by object name, and everything else goes
        // through IConvertible.
        if (type == typeof(string))
            return s;
        // Enum names are matched without regard to case.
        if (type.IsEnum)
            return Enum.Parse(type, s, true);
        if (type == typeof(bool))
            return bool.Parse(s);
        if (type == typeof(GameObject))
            return Find(s);
        if (typeof(Component).IsAssignableFrom(type))
            return Components<Component>(Find(s)).FirstOrDefault(type.IsInstanceOfType);
        // For example, "3" becomes an int and "2.5" becomes a float. A type that cannot be
        // converted from a string throws InvalidCastException, which Main reports.
        return System.Convert.ChangeType(s, type, Invariant);
    }

    /// <summary>Whether it is active, where it is, its scale and its rotation about z in degrees, and what it shows.</summary>
    public static string Show(GameObject go)
    {
        Quaternion q = go.transform.rotation;
        string s = go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position + " scale=" + go.transform.localScale
            + " rotation=" + (2 * Mathf.Atan2(q.z, q.w) * Mathf.Rad2Deg).ToString("F1", Invariant);
        // Each component found on the object adds its own part, so the line lists only what that
        // object has.
        Text text = go.GetComponent<Text>();
        if (text != null)
            s += " text=\"" + text.text + "\"";
        Image image = go.GetComponent<Image>();
        if (image != null)
            s += " image=" + (image.sprite == null ? "none" : image.sprite.name) + " enabled=" + image.enabled + " color=" + image.color;
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null)
            s += " sprite=" + (sprite.sprite == null ? "none" : sprite.sprite.name) + " shown=" + sprite.enabled + " order=" + sprite.sortingOrder + " color=" + sprite.color;
        Animator animator = go.GetComponent<Animator>();
        if (animator != null)
            s += " state=" + animator.state + " " + animator.Parameters;
        PlayerMovement player = go.GetComponent<PlayerMovement>();
        // For the player, the state comes from the level manager and the health from the
        // PlayerCombat on the same object.
        if (player != null)
            s += " floor=" + player.floor + " playerState=" + LevelManager.Instance.playerState + " health=" + go.GetComponent<PlayerCombat>().health;
        LevelManager level = go.GetComponent<LevelManager>();
        if (level != null)
            s += " playerState=" + level.playerState + " gameStarted=" + level.gameStarted + " coinsGathered=" + level.coinsGathered;
        InputManager input = InputManager.Instance;
        // The input manager's state is shown only when this is the input manager's own object.
        if (input != null && input.gameObject == go)
            s += " input=" + input.getInputState() + " direction=" + input.DireccionPad + " running=" + input.Running + " angle=" + input.Angle.ToString("F1", Invariant);
        return s;
    }
}
