using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public enum CardZone
{
    Team,
    Bench
}

[RequireComponent(typeof(RectTransform))]
public class PlayerCard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [Header("Configuración")]
    public PlayerCharacter character; // Información del jugador

    [SerializeField] private Image rarityBGImage;       // Imagen de rareza
    [SerializeField] private Image portraitImage;       // Imagen del jugador
    [SerializeField] private TextMeshProUGUI averageText; // Media del jugador
    [SerializeField] private TextMeshProUGUI positionText; // Posición del jugador
    [SerializeField] private TextMeshProUGUI nameText; // Nombre del jugador
    [SerializeField] private TextMeshProUGUI levelText; // Nivel del jugador
    [SerializeField] private TextMeshProUGUI copiesText; // Copias del jugador

    [Header("Estado")]
    public PlayerCard currentHoveredCard; // Tarjeta en la que se está pasando el cursor
    public CardSlot previousSlot; // Ranura anterior de la tarjeta
    public CardSlot currentSlot; // Ranura actual de la tarjeta
    public CardZone currentZone; // Zona actual de la tarjeta

    [SerializeField] private bool isDragging = false; // Indica si la tarjeta está siendo arrastrada
    public bool wasDropped = false; // Indica si la tarjeta fue soltada en una ranura válida
    readonly List<RaycastResult> raycastResultsList = new List<RaycastResult>(); // Lista de resultados de raycast
    private CardSlot currentTargetSlot; // Ranura de destino

    [Header("Arrastre")]
    public RectTransform dragRangeRT; // Rango de arrastre de la carta
    [SerializeField] private float dragSmoothSpeed; // Velocidad de arrastre
    private Coroutine smoothDragCT; // Corrutina de movimiento de la tarjeta
    private Coroutine pulseCT; // Corrutina de pulso de la tarjeta
    Vector2 targetPosition; // Posición a la que se moverá la tarjeta

    [Header("Gesto")]
    [SerializeField] private float gestureThreshold; // Umbral para decidir gesto
    [SerializeField] private float verticalDominanceRatio;   // Cuán dominante debe ser el Y
    bool isGestureDecided = false;
    bool gestureIsScroll = false; // true = scrollear, false = arrastrar

    [Header("Referencias")]
    public RectTransform rt;
    public void Setup(PlayerCharacter character)
    {
        ResetRectTransform();

        this.character = character;
        rarityBGImage.color = this.character.rarity.GetColor();
        this.portraitImage.sprite = this.character.portraitSprite;
        UpdateAverageText();
        var position = this.character.position;
        positionText.text = position.GetKey().ToUpper();
        positionText.color = position.GetColor();
        nameText.text = this.character.name;
        UpdateLevelText();
        UpdateCopiesText();
    }

    public void UpdateZone(CardZone zone)
    {
        currentZone = zone;
    }

    public void UpdateAverageText()
    {
        this.averageText.text = Mathf.FloorToInt(character.GetAverage()).ToString();
    }

    public void UpdateLevelText()
    {
        this.levelText.text = character.level.ToString();
    }

    public void UpdateCopiesText()
    {
        this.copiesText.text = $"{character.copies}/{character.copiesRequired}";
    }

    public CardSlot GetSlot()
    {
        // currentSlot is null during a drag, because StartDrag clears it, so previousSlot stands
        // in.
        return currentSlot != null ? currentSlot : previousSlot;
    }

    #region Input Drag Card
    public void OnPointerDown(PointerEventData eventData)
    {
        var raycastComponents = GetRaycastComponents<PlayerCard>(eventData);
        // With overlapping cards under the pointer the press is ignored; gesture state and the
        // scroll rect are left untouched.
        if (raycastComponents.Count > 1) return; // No arrastrar si hay más de una tarjeta debajo del puntero

        isDragging = false;
        ResetGestureState(); // Reiniciar el estado del gesto

        // Disabled so the bench does not scroll before CheckGesture classifies the gesture; it is
        // re-enabled on a vertical bench swipe or on release.
        TeamPanel.Instance.benchCards.sr.enabled = false; // Deshabilitar el scroll mientras se arrastra la tarjeta
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        var teamPanel = TeamPanel.Instance;
        var sr = teamPanel.benchCards.sr;

        // Si estamos en la banca y era un scroll, cedemos el release
        if (currentZone == CardZone.Bench && gestureIsScroll)
        {
            // The scroll rect was enabled by CheckGesture and got OnBeginDrag there, so it must
            // also get the matching end.
            sr.OnEndDrag(eventData);
            ResetGestureState();
            return;
        }

        // Si era un drag real de carta
        sr.enabled = true;
        if (isDragging)
        {
            EndDrag();
            return;
        }

        // Si fue un tap normal...
        if (!isGestureDecided)
        {
            teamPanel.currentSelectedCard = this;
            teamPanel.cardInfoPanel.OpenPanel(this);
        }
        ResetGestureState();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // 1) Si ya está marcada como drag de carta, seguimos el dragging normal
        if (isDragging)
        {
            UpdateDrag(eventData);
            return;
        }

        // 2) Si aún no decidimos gesto, clasificamos
        if (!isGestureDecided)
        {
            // The card does not move until the gesture is classified.
            CheckGesture(eventData);
            return;
        }

        // 3) Si ya decidimos gesto y es SCROLL, delegamos
        if (currentZone == CardZone.Bench && gestureIsScroll)
        {
            TeamPanel.Instance.benchCards.sr.OnDrag(eventData);
        }
    }

    #endregion

    #region Drag Card
    /// <summary>
    /// Inicia el arrastre de la carta
    /// </summary>
    private void StartDrag()
    {
        // Must be set before StartSmoothDrag, whose loop exits at once when isDragging is false.
        isDragging = true;
        var teamPanel = TeamPanel.Instance;

        // Activar los rangos de arrastre
        teamPanel.teamCards.UpdateDragRangesState(isDragging);
        teamPanel.benchCards.UpdateDragRangesState(isDragging);

        var teamPanelRT = teamPanel.rt;

        previousSlot = currentSlot; // Guardar la ranura anterior
        // A card must be in a slot to start a drag; the slot is emptied before the card leaves it.
        currentSlot.ClearCard(); // Limpiar la ranura actual
        currentSlot = null; // Limpiar la ranura actual
        // Reparenting puts the card in TeamPanel's local space, the same space UpdateDrag converts
        // the pointer into, and last sibling draws it above the other cards.
        rt.SetParent(teamPanelRT); // Mover la carta al panel del equipo
        rt.SetAsLastSibling(); // Mover la carta al final de la lista
        // Centre anchors with a fixed 140x200 size replace the stretch layout from
        // ResetRectTransform, which would size the card from its new parent.
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.pivot = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = new Vector2(140, 200);
        rt.localRotation = Quaternion.identity;
        rt.localScale = new Vector2(0.95f, 0.95f);

        // Starting at the current position keeps the card from jumping before the first
        // UpdateDrag.
        targetPosition = rt.localPosition; // Posición de arrastre
        StartSmoothDrag();
    }

    /// <summary>
    /// Actualiza la posición de la tarjeta durante el arrastre
    /// </summary>
    /// <param name="eventData"></param>
    private void UpdateDrag(PointerEventData eventData)
    {
        // A null camera is what Unity expects for a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(TeamPanel.Instance.rt, eventData.position, null, out targetPosition); // Obtener la posición del puntero

        CheckHoveredCard(eventData); // Comprobar si se está pasando sobre otra tarjeta
    }

    /// <summary>
    /// Comprueba si se está pasando sobre otra tarjeta
    /// </summary>
    /// <param name="eventData"></param>
    private void CheckHoveredCard(PointerEventData eventData)
    {
        var cardSlotsFound = GetRaycastComponents<CardSlot>(eventData); // Buscar el componente en la tarjeta
        // Several slots under the pointer are ambiguous: there is no target, so the drop falls
        // back to previousSlot.
        if (cardSlotsFound.Count > 1)
        {
            currentTargetSlot = null;
            ResetPulseState(); // Limpiar el efecto de pulso
            return;
        }

        CardSlot cardSlot = null;
        if (cardSlotsFound.Count == 1)
        {
            cardSlot = cardSlotsFound.First();
        }

        currentTargetSlot = cardSlot;

        PlayerCard playerCardFound = null;
        if (cardSlot != null)
        {
            PlayerCard otherCard = cardSlot.currentCard;
            if (otherCard != null && otherCard != this)
            {
                playerCardFound = otherCard;
            }
        }
        if (playerCardFound != currentHoveredCard)
        {
            ActivateCardPulse(playerCardFound);
        }
    }

    /// <summary>
    /// Activa el pulso de la tarjeta
    /// </summary>
    /// <param name="cardFound"></param>
    private void ActivateCardPulse(PlayerCard cardFound)
    {
        if (cardFound != currentHoveredCard)
        {
            ResetPulseState(); // Limpiar el efecto de pulso

            if (cardFound != null)
            {
                // Swaps between two bench cards get no pulse, but the card is still tracked as
                // hovered.
                if (!(currentZone == CardZone.Bench && cardFound.currentZone == CardZone.Bench))
                {
                    cardFound.StartPulse(); // Comenzar el efecto de pulso
                }
            }
            currentHoveredCard = cardFound;
        }
    }

    /// <summary>
    /// Finaliza el arrastre de la carta
    /// </summary>
    private void EndDrag()
    {
        isDragging = false;

        var teamPanel = TeamPanel.Instance;

        // Desactivar los rangos de arrastre
        teamPanel.teamCards.UpdateDragRangesState(isDragging);
        teamPanel.benchCards.UpdateDragRangesState(isDragging);
        teamPanel.currentSelectedCard = null;

        ResetPulseState(); // Limpiar el efecto de pulso

        if (currentTargetSlot != null)
        {
            currentTargetSlot.HandleDrop(this);
            currentTargetSlot = null;
        }

        // wasDropped is read right after HandleDrop; if it is still false, the card goes back to
        // previousSlot.
        if (!wasDropped)
        {
            Debug.Log("No se soltó en una ranura válida.");
            ReturnToPreviousSlot(); // Regresar a la ranura anterior
        }

        // Cleared so the next drag starts unflagged.
        wasDropped = false; // Reiniciar la bandera de soltar
        ResetGestureState();
    }

    #endregion

    #region Movimiento de Carta
    void StartSmoothDrag()
    {
        if (smoothDragCT != null)
        {
            StopCoroutine(smoothDragCT);
            smoothDragCT = null;
            Debug.Log("Se ha detenido la corrutina anterior.");
        }
        smoothDragCT = StartCoroutine(SmoothDrag());
    }

    IEnumerator SmoothDrag()
    {
        while (isDragging)
        {
            // Moves a fixed fraction of the remaining distance each frame. For example, a speed of
            // 15 at 60 fps moves 0.25 of it; Lerp clamps t, so a factor above 1 snaps to the
            // target.
            rt.localPosition = Vector3.Lerp(rt.localPosition, targetPosition, dragSmoothSpeed * Time.deltaTime);
            yield return null;
        }
        smoothDragCT = null;
    }

    private void StartPulse()
    {
        // Only one pulse coroutine runs per card.
        if (pulseCT != null) return;
        pulseCT = StartCoroutine(Pulse());
    }
    private void StopPulse()
    {
        if (pulseCT != null)
        {
            StopCoroutine(pulseCT);
            pulseCT = null;
        }
        // Scale returns to 1, not the 0.95 drag scale, because StopPulse is called on the hovered
        // card resting in its slot.
        rt.localScale = Vector3.one; // Restaurar la escala original
    }

    IEnumerator Pulse()
    {
        Vector3 start = Vector3.one;
        // Pulses between scale 1 and 1.1. Each leg ends within 0.01 of its goal; 12.5 × deltaTime
        // is about 0.21 per frame at 60 fps.
        Vector3 target = start * 1.1f;
        // Never ends on its own; StopPulse must stop it.
        while (true)
        {
            while (Vector3.Distance(rt.localScale, target) > 0.01f)
            {
                rt.localScale = Vector3.Lerp(rt.localScale, target, 12.5f * Time.deltaTime);
                yield return null;
            }
            while (Vector3.Distance(rt.localScale, start) > 0.01f)
            {
                rt.localScale = Vector3.Lerp(rt.localScale, start, 12.5f * Time.deltaTime);
                yield return null;
            }
        }
    }

    private void ResetPulseState()
    {
        if (currentHoveredCard != null)
        {
            currentHoveredCard.StopPulse(); // Limpiar el efecto de pulso
            currentHoveredCard = null;
        }
    }

    public void ReturnToPreviousSlot()
    {
        if (previousSlot == null)
        {
            Debug.LogWarning(character.name + " - La ranura anterior es nula.");
            return;
        }

        // Restores the stretch layout that StartDrag replaced before the slot takes the card back.
        ResetRectTransform();

        previousSlot.UpdateCard(this);
        currentSlot = previousSlot; // Actualizar la ranura actual

    }

    #endregion

    #region Utilities
    public void ResetRectTransform()
    {
        // Stretch anchors with zero offsets make the card fill its slot exactly.
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.pivot = new Vector2(0.5f, 0.5f);
        rt.localRotation = Quaternion.identity;
        rt.localScale = Vector2.one;
    }

    /// <summary>
    /// Obtiene los componentes de tipo T en los resultados del raycast
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="eventData"></param>
    /// <returns></returns>
    HashSet<T> GetRaycastComponents<T>(PointerEventData eventData) where T : Component
    {
        // The list is reused across calls. The set removes duplicates, so several hits on one card
        // count once.
        raycastResultsList.Clear();
        EventSystem.current.RaycastAll(eventData, raycastResultsList);

        HashSet<T> foundComponents = new HashSet<T>();

        foreach (var result in raycastResultsList)
        {
            // Searching parents lets hits on child graphics such as the portrait or texts resolve
            // to the owning card or slot.
            T found = result.gameObject.GetComponentInParent<T>();
            if (found != null) foundComponents.Add(found);
        }
        return foundComponents;
    }

    /// <summary>
    /// Clasifica el gesto en drag o scroll
    /// </summary>
    /// <param name="eventData"></param>
    void CheckGesture(PointerEventData eventData)
    {
        var dragDelta = eventData.position - eventData.pressPosition;

        // 1) Ignorar micro-movimientos (por debajo del threshold)
        if (dragDelta.magnitude < gestureThreshold) return;

        // 2) Ya salimos del "punto muerto", así que este gesto queda clasificado
        isGestureDecided = true;

        // 3) ¿Es un swipe claramente vertical?
        bool isVerticalSwipe = Mathf.Abs(dragDelta.y) > Mathf.Abs(dragDelta.x) * verticalDominanceRatio;

        // 4) Verificación de zona y tipo de swipe
        var scrollRect = TeamPanel.Instance.benchCards.sr;
        // Outside the bench every direction drags the card; on the bench only non-vertical swipes
        // do.
        if ((currentZone == CardZone.Bench) && isVerticalSwipe)
        {
            // → Scroll de banca
            gestureIsScroll = true;
            scrollRect.enabled = true;              // volvemos a habilitar tras desactivar en PointerDown
            scrollRect.OnBeginDrag(eventData);      // iniciamos el scroll
        }
        else
        {
            // → Arrastre de carta cualquier otro caso
            gestureIsScroll = false;
            StartDrag();
        }
    }

    void ResetGestureState()
    {
        isGestureDecided = false;
        gestureIsScroll = false;
    }

    #endregion
}
