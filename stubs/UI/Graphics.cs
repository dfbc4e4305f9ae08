// Stand-in for Unity UI (UnityEngine, UnityEngine.UI): canvases and graphics keep their state; a Graphic with
// raycastTarget is what the EventSystem's raycasts hit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;
        public static Material defaultGraphicMaterial => defaultMaterial ??= new Material { name = "Default UI Material" };
        internal static void ResetDefaultMaterial() => defaultMaterial = null; // a fresh engine's, offsets at zero

        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField] protected Material m_Material;
        // As in Unity: a Graphic with no material of its own draws with the shared default UI material.
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }
}
