// The scenes, built in code as their scene files would hold them.
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("Game", Game);
        Host.RegisterScene("MatchSelection", MatchSelection);
        Host.RegisterScene("CabyMatch", CabyMatch);
    }

    // A plain object under a parent, with a RectTransform for UI parents.
    public static GameObject Node(string name, Transform parent = null)
    {
        var go = parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A UI object with a component, placed by its anchors and size in its parent.
    public static T UI<T>(string name, Transform parent, Vector2 anchoredPosition, Vector2 size) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        rt.SetParent(parent, false);
        rt.anchoredPosition = anchoredPosition;
        rt.sizeDelta = size;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
