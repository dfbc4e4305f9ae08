/*
 * Value reads and writes the fill image's fillAmount directly, so the meter stores no separate
 * charge.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeterScript : MonoBehaviour
{
    [SerializeField] private Image fillImage; // Imagen que muestra la carga

    public float Value
    {
        get { return fillImage.fillAmount; }
        set { fillImage.fillAmount = value; }
    }
}
