// The scenes, built in code as their scene files would hold them, and the pieces they share.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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

    // Fills the parent.
    public static RectTransform Stretch(GameObject go)
    {
        var rt = (RectTransform)go.transform;
        rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one;
        rt.offsetMin = rt.offsetMax = Vector2.zero;
        return rt;
    }

    public static Image UIImage(string name, Transform parent, Vector2 pos, Vector2 size, Color color, Sprite sprite = null)
    {
        Image image = UI<Image>(name, parent, pos, size);
        image.color = color;
        image.sprite = sprite;
        return image;
    }

    public static TextMeshProUGUI UIText(string name, Transform parent, Vector2 pos, Vector2 size, string text = "")
    {
        TextMeshProUGUI t = UI<TextMeshProUGUI>(name, parent, pos, size);
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    // A button on its image, with its label filling it.
    public static Button UIButton(string name, Transform parent, Vector2 pos, Vector2 size, string label, Color color, Sprite sprite = null)
    {
        Image image = UIImage(name, parent, pos, size, color, sprite);
        var button = image.gameObject.AddComponent<Button>();
        button.targetGraphic = image;
        Stretch(UIText("Label", image.transform, Vector2.zero, Vector2.zero, label).gameObject);
        return button;
    }

    // The AudioManager as each scene holds it: its music and effect sources and the prefab that plays an effect
    // at a place. The first one made stays between scenes.
    public static AudioManager Audio(AudioClip startMusic)
    {
        var audio = Node("AudioManager").AddComponent<AudioManager>();
        audio.bgmSource = Node("BGMSource", audio.transform).AddComponent<AudioSource>();
        audio.sfxSource = Node("SFXSource", audio.transform).AddComponent<AudioSource>();
        audio.startMusicClip = startMusic;
        Host.Set(audio, "soundFXObject", Host.MakePrefab(Node("SoundFX").AddComponent<AudioSource>()));
        return audio;
    }
}
