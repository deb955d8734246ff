// Helpers the scene builders share: objects, UI elements and prefabs made in code, named as the
// scripts look them up.
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;

using UnityEngine.UI;

public static class Build
{
    // The object at a slash path under parent; missing links are made, existing ones reused.
    public static GameObject Go(string path, Transform parent = null)
    {
        GameObject go = null;
        foreach (string name in path.Split('/'))
        {
            Transform found = parent != null ? parent.Find(name) : null;
            if (found == null)
            {
                go = new GameObject(name);
                if (parent != null)
                    go.transform.SetParent(parent, false);
            }
            else
            {
                go = found.gameObject;
            }
            parent = go.transform;
        }
        return go;
    }

    public static GameObject Go(string path, GameObject parent)
    {
        return Go(path, parent != null ? parent.transform : null);
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        T found = go.GetComponent<T>();
        return found != null ? found : go.AddComponent<T>();
    }

    public static T Add<T>(string path, GameObject parent) where T : Component
    {
        return Add<T>(Go(path, parent));
    }

    // A UI element: its object gets a RectTransform.
    public static GameObject Ui(string path, GameObject parent)
    {
        GameObject go = Go(path, parent);
        Add<RectTransform>(go);
        return go;
    }

    public static Text Text(string path, GameObject parent, string text = "")
    {
        Text t = Add<Text>(path, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string path, GameObject parent)
    {
        return Add<Image>(path, parent);
    }

    // A view; as in Doozy, one not shown at the start stays active and starts hidden.
    public static UIView View(string path, GameObject parent, string category, string name, bool visible = false)
    {
        UIView view = Add<UIView>(Ui(path, parent));
        view.ViewCategory = category;
        view.ViewName = name;
        if (!visible)
            view.InstantHide();
        return view;
    }

    // A button that calls target's public method (no argument) as a scene wires it.
    public static Button Button(string path, GameObject parent, Object target = null, string method = null)
    {
        Button b = Add<Button>(Ui(path, parent));
        Text("Text", b.gameObject);
        if (target != null)
            EventWiring.AddPersistentListener(b.onClick, target, method);
        return b;
    }

    public static UIButton UIButton(string path, GameObject parent, Object target = null, string method = null)
    {
        UIButton b = Add<UIButton>(Ui(path, parent));
        b.TextLabel = Text("Label", b.gameObject);
        if (target != null)
            EventWiring.AddPersistentListener(b.OnClick.OnTrigger.Event, target, method);
        return b;
    }

    public static Doozy.Engine.Progress.Progressor Progressor(string path, GameObject parent)
    {
        return Add<Doozy.Engine.Progress.Progressor>(Ui(path, parent));
    }

    // A UI prefab: an asset with a RectTransform; a popup prefab has a UIPopup too.
    public static GameObject UiPrefab(string name)
    {
        GameObject go = Engine.Prefab(name);
        Add<RectTransform>(go);
        return go;
    }

    public static GameObject Popup(string name)
    {
        GameObject go = UiPrefab(name);
        Add<UIPopup>(go);
        return go;
    }

    public static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // A blank sprite (missing art is a blank placeholder).
    public static Sprite Sprite()
    {
        return UnityEngine.Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
    }
}
