// Stand-in for Unity (UnityEngine): sprites, materials, renderers, particles, animators and cameras keep their
// state only; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank placeholder sprite, named by its asset path.
    public class Sprite : Object { }

    [Serializable]
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }

    public class Renderer : Component
    {
        bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
    }

    /// <summary>
    /// Holds nothing in this stub, where Unity's Gradient has colour and alpha keys and Evaluate.
    /// </summary>
    [Serializable]
    public class Gradient
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        public Gradient colorGradient = new Gradient();
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        Vector3 shapeEuler;
        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public ShapeModule shape => new ShapeModule(this);

        public struct ShapeModule
        {
            readonly ParticleSystem owner;
            internal ShapeModule(ParticleSystem ps) { owner = ps; }
            public Vector3 rotation { get => owner.shapeEuler; set => owner.shapeEuler = value; }
        }
    }

    public class Animator : Behaviour { }

    public class Camera : Behaviour { }
}
