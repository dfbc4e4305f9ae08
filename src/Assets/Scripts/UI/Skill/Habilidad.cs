/*
 * Sets habilidadactivo when the button is clicked while interactable; nothing here resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Habilidad : MonoBehaviour, IPointerClickHandler
{
    public Button btn; // Referencia al declarar variable de tipo Boton
    public bool habilidadactivo = false;

    public Temporizador Carga;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (btn.interactable) {
            habilidadactivo = true;
        } 
    }
}
