/*
 * Shows a small player marker with its sprite and name, and places it on the parent canvas from a
 * field position already scaled to roughly -1..1. TestTeamManager supplies that position.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPlayerDisplay : MonoBehaviour
{
    private PlayerCharacter cartaActual;

    [Header("Referencias UI")]
    [SerializeField] private Image playerImage;
    [SerializeField] private Text playerText;

    /// <summary>
    /// Muestra datos de una carta recibida como parámetro.
    /// </summary>
    public void MostrarCarta(PlayerCharacter character)
    {
        cartaActual = character;
        ActualizarUI();
    }

    public void ActualizarPosicion(Vector3 position)
    {
        RectTransform rectTransformFatherCanvas = transform.parent.GetComponent<RectTransform>();

        // The parent's anchor span is converted to pixels by multiplying the anchor fractions by
        // the screen size.
        Vector2 anchoPorVarAnchor = new((rectTransformFatherCanvas.anchorMax.x - rectTransformFatherCanvas.anchorMin.x) * Screen.width, (rectTransformFatherCanvas.anchorMax.y - rectTransformFatherCanvas.anchorMin.y) * Screen.height);
        // Swapping x and z makes the field's length run horizontally on screen.
        position = new Vector3(position.z, position.y, position.x);
        // Example with full-screen anchors at 1920x1080, an original z of 0.5 and an original x of
        // 0: local x = 1.5 × 0.5 × 1920 = 1440 and local y = 0.75 × (0 − 0.5) × 1080 = −405. The z
        // value is copied from the rect's current world position.
        GetComponent<RectTransform>().SetLocalPositionAndRotation(new Vector3(1.5f * position.x * anchoPorVarAnchor.x, (0.75f * (System.Math.Abs(position.z) - 0.5f)) * anchoPorVarAnchor.y, GetComponent<RectTransform>().position.z), Quaternion.identity);
        Debug.Log(GetComponent<RectTransform>().position);
    }

    /// <summary>
    /// Actualiza toda la UI con los datos de cartaActual.
    /// </summary>
    private void ActualizarUI()
    {
        if (cartaActual == null) return;

        // Imagen
        if (playerImage != null)
        {
            playerImage.sprite = cartaActual.characterSprite;
        }

        // Nombre
        if (playerText != null)
        {
            playerText.text = $"{cartaActual.name}";
        }
    }
}
