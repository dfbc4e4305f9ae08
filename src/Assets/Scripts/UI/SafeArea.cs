/*
 * Fits this RectTransform to the device safe area once, on Awake, by turning the safe rect's pixel
 * corners into 0 to 1 anchors.
 */
using UnityEngine;

public class SafeArea : MonoBehaviour
{
    [Header("Área Segura")]
    RectTransform safeAreaRT;

    void Awake()
    {
        safeAreaRT = GetComponent<RectTransform>();
        ApplySafeArea();
    }

    private void ApplySafeArea()
    {
        Rect safeArea = Screen.safeArea;

        Vector2 anchorMin = safeArea.position;
        Vector2 anchorMax = safeArea.position + safeArea.size;

        // Example: a safe area starting at y = 120 on a 2400 pixel screen gives an anchorMin.y of
        // 0.05.
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        safeAreaRT.anchorMin = anchorMin;
        safeAreaRT.anchorMax = anchorMax;
    }
}
