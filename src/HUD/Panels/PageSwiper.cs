using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

// Este script gestiona el cambio de paginas, del ScrollRect asociado, mediante gestos tipo drag and swipe.
[RequireComponent(typeof(ScrollRect))]
[RequireComponent(typeof(EventTrigger))]
public class PageSwiper : MonoBehaviour
{
    // --------------------------------------------------
    // Objeto Indicador de páginas (Puntos)
    // --------------------------------------------------
    [SerializeField] private RectTransform indicatorRT;

    // Array de puntos representativos de cada página
    [SerializeField] private RectTransform[] dotRTsArray;

    // Páginas máximas (Deben coincidir con los puntos totales)
    [SerializeField] private int maxPage;

    // Página actual
    [SerializeField] private int currentPage;

    // Tiempo de transición entre páginas
    [SerializeField] private float tweenTime;

    // Referencias
    private ScrollRect sr;
    private EventTrigger et;

    // Corutinas
    private Coroutine snapCT;

    // Variables
    private Vector2 beginDragPosition = Vector2.zero;
    
    // Valor mínimo para el cálculo de páginas
    private readonly int minPage = 1;

    #region Unity
    private void Awake()
    {
        sr = GetComponent<ScrollRect>();
        sr.onValueChanged.AddListener(HandleScrollChanged);

        et = GetComponent<EventTrigger>();

        // Registramos eventos en el EventTrigger asociado al ScrollRect
        EventTrigger.Entry beginDragEntry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.BeginDrag
        };

        beginDragEntry.callback.AddListener((data) => { OnBeginDrag((PointerEventData)data); });
        et.triggers.Add(beginDragEntry);

        EventTrigger.Entry endDragEntry = new EventTrigger.Entry
        {
            eventID = EventTriggerType.EndDrag
        };

        endDragEntry.callback.AddListener((data) => { OnEndDrag((PointerEventData)data); });
        et.triggers.Add(endDragEntry);
    }

    private void Start()
    {
        StartCoroutine(Setup());
    }

    private IEnumerator Setup()
    {
        // En el primer frame los datos pueden no estar listos
        yield return null;

        currentPage = minPage;
        UpdateIndicatorPosition(0f);
    }
    #endregion

    #region EventTrigger Handlers

    // Maneja el inicio del drag
    private void OnBeginDrag(PointerEventData eventData)
    {
        // En caso de realizar un segundo drag con el elemento en desplazamiento, detiene la corutina anterior y hace un drag normal y corriente
        StopSnap();

        beginDragPosition = eventData.position;
        sr.movementType = ScrollRect.MovementType.Elastic;
    }

    // Maneja el fin del drag
    private void OnEndDrag(PointerEventData eventData)
    {
        float dragDelta = eventData.position.x - beginDragPosition.x;

        // Determina la nueva página según la dirección y distancia del drag
        if (Mathf.Abs(sr.horizontalNormalizedPosition * (maxPage - minPage) - (currentPage - minPage)) >= 0.35f)
        {
            if (dragDelta < 0 && currentPage < maxPage)
            {
                currentPage++;
            }
            else if (dragDelta > 0 && currentPage > minPage)
            {
                currentPage--;
            }
        }

        // Calcula la posición objetivo (0.0 - 1.0)
        // La operación maxPage - minPage se hace para que el cálculo siempre parta de 0 (y no de 1, para que la operación funcione bien).
        float range = (maxPage - minPage);
        float normalized = (range > 0f) ? (currentPage - minPage) / range : 0f;

        StartSnap(normalized);
    }
    #endregion

    #region Snap Methods

    // Inicia el efecto de snapping hacia la página calculada
    private void StartSnap(float target)
    {
        // En caso de realizar un segundo drag con el elemento en desplazamiento, detiene la corutina anterior y empieza una nueva
        if (snapCT != null)
        {
            StopSnap();
            Debug.Log("Se ha detenido la corrutina anterior.");
        }
            
        snapCT = StartCoroutine(Snap(target));
    }

    // Detiene la corrutina activa, si procede
    private void StopSnap()
    {
        if (snapCT != null)
        {
            StopCoroutine(snapCT);
            snapCT = null;
        }
    }

    // Corrutina NORMALIZADA que realiza la transición
    private IEnumerator Snap(float target)
    {
        sr.StopMovement();
        float elapsed = 0f;
        float start = sr.horizontalNormalizedPosition;

        while (elapsed < tweenTime)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / tweenTime);
            t = 1f - (1f - t) * (1f - t) * (1f - t);
            sr.horizontalNormalizedPosition = Mathf.Lerp(start, target, t);

            UpdateIndicatorPosition(sr.horizontalNormalizedPosition);

            yield return null;
        }

        sr.horizontalNormalizedPosition = target;
        UpdateIndicatorPosition(target);

        snapCT = null;
    }
    #endregion

    #region Indicator Methods
    // Maneja el cambio de posición del contenido del ScrollRect
    private void HandleScrollChanged(Vector2 value)
    {
        UpdateIndicatorPosition(value.x);
    }

    // Actualiza la posición del indicador de página todo el rato para que vaya siempre al centro del punto correspondiente
    private void UpdateIndicatorPosition(float position)
    {
        // Convertimos la posición normalizada a páginas totales
        float fractionalIndex = position * (maxPage - minPage);

        // Establecemos los índices de las páginas
        int pageA = Mathf.Clamp(Mathf.FloorToInt(fractionalIndex), 0, maxPage - 2);
        int pageB = pageA + 1;

        // Calculamos la mezcla entre las dos páginas
        float t = fractionalIndex - pageA;

        // Actualizamos la posición del indicador para que vaya al centro del punto correspondiente
        indicatorRT.position = Vector3.Lerp(dotRTsArray[pageA].position, dotRTsArray[pageB].position, t);
    }
    #endregion
}
