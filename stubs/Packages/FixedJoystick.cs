// Stand-in for the Joystick Pack asset's FixedJoystick (not in any registry): Horizontal/Vertical from the
// pointer's offset to the joystick rect's centre, over half its width, at most length 1, zero on release.
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private Vector2 input = Vector2.zero;

    public float Horizontal => input.x;
    public float Vertical => input.y;

    public void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);

    public void OnDrag(PointerEventData eventData)
    {
        RectTransform rt = (RectTransform)transform;
        Rect r = rt.rect;
        Vector2 centre = rt.TransformPoint(r.center);
        Vector2 offset = (eventData.position - centre) / (r.width * rt.lossyScale.x / 2f);
        input = offset.magnitude > 1f ? offset.normalized : offset;
    }

    public void OnPointerUp(PointerEventData eventData) => input = Vector2.zero;
}
