// The typed commands that stand for a player's touches, keys and joystick, and `show`, which prints what the
// screen shows, with each active camera and each playing particle system.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// How many interpolated moves a drag makes after crossing the threshold. With 6, a drag from
    /// (0,0) to (120,0) moves to (12,0), then (20,0), (40,0) and on up to (120,0).
    /// </summary>
    const int DragSteps = 6;

    /// <summary>
    /// Splits on spaces and drops empty entries, so repeated spaces are harmless; blank lines and
    /// lines starting with # do nothing. Arguments are read by index with no length check, so a
    /// missing argument throws IndexOutOfRangeException and a bad number throws FormatException.
    /// </summary>
    public static void Execute(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        switch (a[0])
        {
            // Press and release happen at the same point, the named object's screen centre, with a
            // step after each so they land in separate steps.
            case "tap":
                {
                    Vector2 p = Center(a[1]);
                    Host.PointerDown(p); Host.Step();
                    Host.PointerUp(p); Host.Step();
                    break;
                }
            case "drag":
                Drag(Center(a[1]), Center(a[2]));
                break;
            // The two numbers are a screen offset from the object's centre: "swipe Ball 100 0"
            // drags from the centre to 100 units right of it.
            case "swipe":
                {
                    Vector2 p = Center(a[1]);
                    Drag(p, p + new Vector2(F(a[2]), F(a[3])));
                    break;
                }
            // The first two numbers give a direction and the third gives how many steps to hold
            // it. The joystick is the first active FixedJoystick in Host.AllObjects order. With a
            // 300-wide rect the reach is 149, so "stick 1 0 10" holds a point 149 right of centre
            // for 10 steps.
            case "stick":
                {
                    GameObject stick = Find(typeof(FixedJoystick)) ?? throw new ArgumentException("no joystick on screen");
                    var rt = (RectTransform)stick.transform;
                    Vector2 c = Host.ScreenCenter(stick);
                    // Just inside the rim at full tilt, since the rim itself is outside the rect.
                    Vector2 p = c + new Vector2(F(a[1]), F(a[2])) * (rt.rect.width / 2f - 1f);
                    Host.PointerDown(p);
                    Host.Step(int.Parse(a[3]));
                    Host.PointerUp(p);
                    Host.Step();
                    break;
                }
            case "key":
                {
                    // The key name is parsed ignoring case, so "key space" and "key Space" are the
                    // same; the hold defaults to one step.
                    KeyCode k = Enum.Parse<KeyCode>(a[1], true);
                    Host.KeyDown(k);
                    Host.Step(a.Length > 2 ? int.Parse(a[2]) : 1);
                    Host.KeyUp(k);
                    Host.Step();
                    break;
                }
            case "wait":
                Host.Step(int.Parse(a[1]));
                break;
            case "show":
                Show();
                break;
            // SceneManager.LoadScene takes effect on a later frame, so the step lets the new scene
            // appear before the next command runs.
            case "scene":
                SceneManager.LoadScene(a[1]);
                Host.Step();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                // An unknown command is only printed, so the rest of the script still runs.
                Console.WriteLine("unknown command: " + a[0]);
                break;
        }
    }

    /// <summary>
    /// InvariantCulture makes "0.5" parse the same whatever the machine's locale is.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Returns the first active object in Host.AllObjects order that has the component, or null if
    /// none does.
    /// </summary>
    static GameObject Find(Type component) =>
        Host.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.GetComponent(component) != null);

    static Vector2 Center(string name)
    {
        GameObject go = Host.FindObject(name) ?? throw new ArgumentException("no object named " + name);
        return Host.ScreenCenter(go);
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        // Each pointer event is followed by its own step, so one drag takes DragSteps + 3 steps,
        // which is 9 with the current value.
        Host.PointerDown(from); Host.Step();
        // A finger first crosses the drag threshold, then moves on.
        Host.PointerMove(Vector2.MoveTowards(from, to, 12f)); Host.Step();
        for (int i = 1; i <= DragSteps; i++)
        {
            // The last pass has i == DragSteps and lands exactly on to. MoveTowards never
            // overshoots, so a drag shorter than 12 already reaches to after the threshold move.
            Host.PointerMove(Vector2.Lerp(from, to, i / (float)DragSteps));
            Host.Step();
        }
        Host.PointerUp(to); Host.Step();
    }

    // A UI object is on screen when its centre is, and inside its scroll view's viewport if it has one.
    static bool OnScreen(GameObject go)
    {
        // Objects outside the UI have no screen rect to test and always count.
        if (!(go.transform is RectTransform)) return true;
        Vector2 c = Host.ScreenCenter(go);
        if (c.x < 0 || c.y < 0 || c.x > Screen.width || c.y > Screen.height) return false;
        // The search starts at the parent, so a ScrollRect on the object itself doesn't clip it.
        // When the ScrollRect has no viewport, its own rect is used.
        ScrollRect sr = go.transform.parent?.GetComponentInParent<ScrollRect>();
        return sr == null || RectTransformUtility.RectangleContainsScreenPoint(sr.viewport ?? (RectTransform)sr.transform, c);
    }

    /// <summary>
    /// Prints one line per enabled component of the listed kinds on each active, on-screen object.
    /// UI objects report their screen centre and all others report their world position. Text shows
    /// only when it is non-empty, an image only with a sprite or a fill below 1, and particles only
    /// while playing.
    /// </summary>
    static void Show()
    {
        foreach (GameObject go in Host.AllObjects().Where(g => g.activeInHierarchy && OnScreen(g)))
        {
            string where = go.transform is RectTransform ? $"at {Host.ScreenCenter(go)}" : $"at {go.transform.position}";
            foreach (Component c in go.GetComponents<Component>())
            {
                // Components that are not Behaviours, such as Transform or renderers, pass this
                // check. That is why the sprite case tests sr.enabled itself.
                if (c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    case TMP_Text t when t.text.Length > 0: Console.WriteLine($"text   {go.name}: \"{t.text}\" {t.color}"); break;
                    case Text t when t.text.Length > 0: Console.WriteLine($"text   {go.name}: \"{t.text}\" {t.color}"); break;
                    case Image i when i.sprite != null || i.fillAmount < 1f: Console.WriteLine($"image  {go.name}: {i.sprite?.name ?? "-"} {i.color} fill {i.fillAmount:F2} {where}"); break;
                    case Button btn: Console.WriteLine($"button {go.name}: {(btn.interactable ? "on" : "off")} {where}"); break;
                    case Slider s: Console.WriteLine($"slider {go.name}: {s.value:F1}"); break;
                    case SpriteRenderer sr when sr.enabled: Console.WriteLine($"sprite {go.name}: {sr.sprite?.name ?? "-"} {where}"); break;
                    case Camera: Console.WriteLine($"camera {go.name}: {where}"); break;
                    case CinemachineCamera v: Console.WriteLine($"camera {go.name}: priority {v.Priority} follows {(v.Follow != null ? v.Follow.name : "-")} {where}"); break;
                    case ParticleSystem ps when ps.isPlaying: Console.WriteLine($"particles {go.name}: playing {where}"); break;
                }
            }
        }
    }
}
