// The typed commands, one a line: they do what Unity's player input and screen would.
//   wait SECONDS          run frames for that long
//   click PATH            a UI button or toggle at that hierarchy path (or a path ending so);
//                         PATH#N takes the N-th that matches (e.g. the second row of a list)
//   tap NAME | tap X Y    a tap in the world: on the named object, or at a screen point
//   hold PATH SECONDS     a UI button at that path (PATH#N as for click) pressed and held that long, then released
//   drag X1 Y1 X2 Y2      a drag over the screen
//   zoom N                the mouse wheel by N
//   key NAME              a key pressed for one frame (e.g. Space)
//   screen                the texts of the visible views, the faces in the world (and where the camera looks)
//   pause | resume        the app goes to background and back
//   type digit|phone CHARS  characters typed into an input field with that TextMeshPro validator
//   quit                  the app quits
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Commands
{
    // Runs the commands until quit or the end of input.
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!Do(line, output))
                return;
        }
        Engine.Quit();
    }

    // One command; false after quit.
    public static bool Do(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return true;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words, 1));
                break;
            case "click":
                output.WriteLine(Click(rest));
                Engine.Step();
                break;
            case "tap":
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                    Tap(new Vector3(x, Number(words, 2), 0f));
                else
                    output.WriteLine(TapObject(rest));
                break;
            case "hold":
                output.WriteLine(words.Length < 3 ? "hold: PATH SECONDS"
                    : Hold(rest.Substring(0, rest.LastIndexOf(' ')), Number(words, words.Length - 1)));
                break;
            case "drag":
                Drag(new Vector3(Number(words, 1), Number(words, 2), 0f), new Vector3(Number(words, 3), Number(words, 4), 0f));
                break;
            case "zoom":
                InputFeed.Scroll(Number(words, 1));
                Engine.Step();
                break;
            case "key":
                if (!Enum.TryParse(rest, true, out KeyCode key) || !Enum.IsDefined(key))
                {
                    output.WriteLine("key: " + rest + " is not a key");
                    break;
                }
                InputFeed.PressKey(key);
                Engine.Step();
                break;
            case "screen":
                Screen(output);
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                Engine.Step();
                break;
            case "type":
                output.WriteLine(ExtraViews.Type(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : ""));
                break;
            case "quit":
                Engine.Quit();
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    static float Number(string[] words, int index)
    {
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }

    // The live object at that hierarchy path, or else one whose path ends with it: a shown one
    // first, then in hierarchy order (the order rows are laid out). PATH#N takes the N-th of them.
    public static GameObject Find(string path)
    {
        int hash = path.LastIndexOf('#');
        int n = 1;
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int nth))
        {
            n = nth;
            path = path.Substring(0, hash);
        }
        List<GameObject> matches = Engine.AllGameObjects
            .Select(go => (go, full: PathOf(go.transform)))
            .Where(m => m.full == path || m.full.EndsWith("/" + path))
            .OrderBy(m => Shown(m.go) ? 0 : 1).ThenBy(m => m.full == path ? 0 : 1)
            .Select(m => m.go).ToList();
        return n >= 1 && n <= matches.Count ? matches[n - 1] : null;
    }

    // Active and under no hidden view (a hidden Doozy view keeps its GameObject active).
    static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy)
            return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            UIView view = t.GetComponent<UIView>();
            if (view != null && view.IsHidden)
                return false;
        }
        return true;
    }

    static bool UnderCanvas(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (t.GetComponent<Canvas>() != null)
                return true;
        }
        return false;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    public static string Click(string path)
    {
        GameObject go = Find(path);
        if (go == null || !Shown(go))
            return "click: nothing visible at " + path;
        UIButton uiButton = go.GetComponent<UIButton>();
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        UIToggle uiToggle = go.GetComponent<UIToggle>();
        if (uiButton != null)
        {
            if (!uiButton.Interactable)
                return "click: " + path + " is disabled";
            uiButton.ExecuteClick();
        }
        else if (button != null)
        {
            if (!button.interactable || !button.enabled)
                return "click: " + path + " is disabled";
            button.onClick.Invoke();
        }
        else if (toggle != null)
            toggle.isOn = !toggle.isOn;
        else if (uiToggle != null)
        {
            if (uiToggle.IsOn)
                uiToggle.ToggleOff();
            else
                uiToggle.ToggleOn();
        }
        else
            return "click: " + path + " is not a button";
        return "clicked " + PathOf(go.transform);
    }

    // A press on one frame and the release on the next, at a screen point; then a frame more, so
    // that what the tap opened has started and the next command can click it.
    public static void Tap(Vector3 point)
    {
        InputFeed.SetMouse(point, true);
        Engine.Step();
        InputFeed.SetMouse(point, false);
        Engine.Step();
        Engine.Step();
    }

    // A press held over frames on a button (its pointer-down and pointer-up actions), e.g. to repeat a buy.
    public static string Hold(string path, float seconds)
    {
        GameObject go = Find(path);
        UIButton button = go != null && Shown(go) ? go.GetComponent<UIButton>() : null;
        if (button == null)
            return "hold: no button visible at " + path;
        if (!button.Interactable)
            return "hold: " + path + " is disabled";
        button.OnPointerDown.OnTrigger.Event.Invoke();
        Engine.Run(seconds);
        button.OnPointerUp.OnTrigger.Event.Invoke();
        Engine.Step();
        return "held " + PathOf(go.transform) + " for " + seconds.ToString(CultureInfo.InvariantCulture) + " s";
    }

    public static string TapObject(string name)
    {
        GameObject go = Find(name);
        if (go == null || Camera.main == null)
            return "tap: no object " + name;
        Collider collider = go.GetComponentInChildren<Collider>();
        Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        if (point.x < 0 || point.y < 0 || point.x > UnityEngine.Screen.width || point.y > UnityEngine.Screen.height)
            return "tap: " + name + " is off the screen, at " + (int)point.x + " " + (int)point.y;
        Tap(point);
        return "tapped " + PathOf(go.transform) + " at " + (int)point.x + " " + (int)point.y;
    }

    // Moves in a few frames, holds still a frame (no flick), then releases.
    public static void Drag(Vector3 from, Vector3 to)
    {
        const int steps = 5;
        InputFeed.SetMouse(from, true);
        Engine.Step();
        for (int i = 1; i <= steps; i++)
        {
            InputFeed.SetMouse(Vector3.Lerp(from, to, i / (float)steps), true);
            Engine.Step();
        }
        Engine.Step();
        InputFeed.SetMouse(to, false);
        Engine.Step();
    }

    // What a player sees: the graph's node, then every visible text under a canvas, and the
    // TextMeshPro texts in the world.
    public static void Screen(TextWriter output)
    {
        GraphController graph = GraphController.Get("TransportGraphController");
        output.WriteLine("[scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
            + (graph != null ? ", node " + graph.CurrentNodeName : "") + "]");
        Core.Camera.CameraRig rig = UnityEngine.Object.FindObjectOfType<Core.Camera.CameraRig>();
        if (rig != null)
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[camera looks at {0:0.#} {1:0.#}, size {2:0.#}]",
                rig.lookPosition.x, rig.lookPosition.z, rig.cachedCamera.orthographicSize));
        foreach (GameObject go in Engine.AllGameObjects)
        {
            // The faces shown over people's heads in the world.
            Renderer face = go.GetComponent<Renderer>();
            if (face != null && Shown(go) && face.material?.mainTexture is Texture2D picture && Array.IndexOf(AngryPicName.nameArr, picture.name) >= 0)
                output.WriteLine(PathOf(go.transform) + ": face " + picture.name);
            Text text = go.GetComponent<Text>();
            TMP_Text tmp = go.GetComponent<TMP_Text>();
            string shown = text != null && text.enabled ? text.text : tmp != null && tmp.enabled ? tmp.text : null;
            if (string.IsNullOrEmpty(shown) || !Shown(go))
                continue;
            if (!(tmp is TextMeshPro) && !UnderCanvas(go.transform))
                continue;
            output.WriteLine(PathOf(go.transform) + ": " + shown.Replace("\n", " "));
        }
    }
}
