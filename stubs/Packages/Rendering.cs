// Stand-in for Unity (UnityEngine): sprites, textures, materials, renderers, particles, animators and cameras
// keep their state only; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { }

    // A blank placeholder sprite, named by its asset path.
    public class Sprite : Object
    {
        public Texture2D texture => new Texture2D { name = name };
        public Rect rect => new Rect(0, 0, 1, 1);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name ?? "" };
    }

    [Serializable]
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value; }
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public class Renderer : Component
    {
        [NonSerialized] bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }
        public Material material = new Material();
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    [Serializable]
    public class Gradient
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        public Gradient colorGradient = new Gradient();
        public float time = 1f;
        public void Clear() { }
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool playOnAwake;
        Quaternion shapeRotation = Quaternion.identity;
        Vector3 shapeEuler;
        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public void Play() => playing = true;
        public void Play(bool withChildren) => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren) => playing = false;
        public void Clear() { }
        public ShapeModule shape => new ShapeModule(this);

        public struct ShapeModule
        {
            readonly ParticleSystem owner;
            internal ShapeModule(ParticleSystem ps) { owner = ps; }
            public Vector3 rotation { get => owner.shapeEuler; set => owner.shapeEuler = value; }
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string currentState;
        public float speed = 1f;
        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindFirstObjectByType<Camera>();
        public int depth;
    }
}
