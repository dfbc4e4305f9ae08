using UnityEngine;
using UnityEngine.UI;

public class Manager_Animacion_Habilidades : MonoBehaviour
{
    [SerializeField] private RectTransform panel; // Panel del anuncio de la habilidad
    [SerializeField] private CanvasGroup canvasGroup; // Opacidad del panel
    [SerializeField] private Image imagenHabilidad;
    [SerializeField] private Text nombreJugador;
    [SerializeField] private Text nombreHabilidad;
    [SerializeField] private float duracion = 1.5f; // Segundos que se muestra (tiempo sin escala)
    [SerializeField] private float velocidad = 8f; // Velocidad de deslizamiento y opacidad

    public bool fadeIn;
    private float tiempoRestante;
    private Vector2 posicionVisible;
    private Vector2 posicionOculta;

    public void InicializarPosicionesCanvas()
    {
        posicionVisible = panel.anchoredPosition;
        posicionOculta = posicionVisible + new Vector2(-Screen.width, 0f); // Fuera de pantalla a la izquierda
        panel.anchoredPosition = posicionOculta;
        canvasGroup.alpha = 0f;
        fadeIn = false;
    }

    public void CanvasAnimation(SoccerPlayer player, Sprite sprite, string abilityName)
    {
        imagenHabilidad.sprite = sprite;
        nombreJugador.text = player.character.name;
        nombreHabilidad.text = abilityName;
        tiempoRestante = duracion;
        fadeIn = true;
    }

    // Tiempo sin escala: la habilidad del portero ralentiza el tiempo
    public void Interpolacion()
    {
        panel.anchoredPosition = Vector2.Lerp(panel.anchoredPosition, fadeIn ? posicionVisible : posicionOculta, velocidad * Time.unscaledDeltaTime);
    }

    public void Opacidad()
    {
        canvasGroup.alpha = Mathf.Clamp(canvasGroup.alpha + (fadeIn ? 1f : -1f) * velocidad * Time.unscaledDeltaTime, 0f, 1f);

        if (fadeIn)
        {
            tiempoRestante -= Time.unscaledDeltaTime;
            if (tiempoRestante <= 0f) fadeIn = false;
        }
    }
}
