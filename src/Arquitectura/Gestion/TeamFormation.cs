using System;
using System.Collections;
using UnityEngine;

// Este script gestiona la formación del equipo.
// Es responsable de inicializar la posición en pantalla de los slots y de actualizar
// dicha posición en caso de un cambio de formación.
public class TeamFormation : MonoBehaviour
{
    // --------------------------------------------------
    // Referencias a slots y formaciones
    // --------------------------------------------------
    // Array de formaciones disponibles
    [SerializeField] private FormationTemplate[] formationTemplatesArray;

    #region UI

    // Script que muestra información de la formación actual
    [SerializeField] private TacticInfo tacticInfo;

    #endregion

    // Duración de la animación de movimiento de slots
    [SerializeField] private float moveSlotsDuration;
    /// <summary>
    /// Handle to the running slot animation, and null when idle. OnEnable treats a non-null value
    /// as an animation that was cut off by deactivation.
    /// </summary>
    private Coroutine moveSlotsCT = null;

    // Si el panel se desactivó durante la animación, mueve los slots a la formación actual al volver
    private void OnEnable()
    {
        // Unity stops coroutines when the object is deactivated, so the handle stays set without
        // reaching the end of MoveSlots. It is cleared first, and the slots then restart from
        // wherever they stopped.
        if (moveSlotsCT != null)
        {
            moveSlotsCT = null;
            SetFormation(TeamPanel.Instance.currentTeamTacticType);
        }
    }

    // --------------------------------------------------
    // Métodos públicos
    // --------------------------------------------------
    // Establece la formación del equipo
    public void SetFormation(TacticType tacticType)
    {
        // Busca la formación en el array de templates
        FormationTemplate template = Array.Find(formationTemplatesArray, f => f.tacticType == tacticType);

        // Si la formación no está cargada, usa la primera SIEMPRE
        FormationTemplate t = template != null ? template : formationTemplatesArray[0];

        // Actualiza el nombre de la formación en la UI
        tacticInfo.UpdateInfoText(t);
        
        // Actualiza la posición de los slots y la apariencia de sus bordes
        CardSlotTemplate[] slotTemplatesArray = t.slotTemplatesArray;
        // Slot positions change only while the object is active. The text and border colours
        // update either way.
        StartMoveSlots(slotTemplatesArray);
        UpdateFormationColors(slotTemplatesArray);
    }

    #region Move Slots
    private void StartMoveSlots(CardSlotTemplate[] templatesArray)
    {
        // Si el objeto no está activo, no mueve los slots
        if (!gameObject.activeInHierarchy)
        {
            // Starting a coroutine on an inactive object fails in Unity, so the move is skipped.
            return;
        }

        // Si hay una animación en curso, la detiene para mover los slots a la nueva formación
        if (moveSlotsCT != null)
        {
            // Stopping the old run keeps two coroutines from writing the same positions. The new
            // run starts from the current mid-animation positions.
            StopCoroutine(moveSlotsCT);
        }
        
        moveSlotsCT = StartCoroutine(MoveSlots(templatesArray));
    }

    // Mueve los slots a la posición de la formación
    private IEnumerator MoveSlots(CardSlotTemplate[] templatesArray)
    {
        CardSlot[] slotsArray = TeamPanel.Instance.teamCards.slotsArray;
        int slotsArraySize = slotsArray.Length;

        // templatesArray must have at least as many entries as there are slots. Entry i is the
        // target for slot i.
        Vector2[] startPositionsArray = new Vector2[slotsArraySize];
        Vector2[] targetPositionsArray = new Vector2[slotsArraySize];

        for (int i = 0; i < slotsArraySize; i++)
        {
            startPositionsArray[i] = slotsArray[i].rt.anchoredPosition;
            targetPositionsArray[i] = templatesArray[i].slotTemplateRT.anchoredPosition;
        }

        float time = 0f;

        // Interpola todas las posiciones al mismo tiempo, de forma lineal, para mover los slots
        while (time < moveSlotsDuration)
        {
            // With a duration of 0 or less the loop never runs, and the snap below places the
            // slots. Time advances before the first lerp, so the first frame already moves.
            time += Time.deltaTime;
            // This is linear with no easing. The clamp stops the last frame from overshooting:
            // with a duration of 0.5, a time of 0.51 gives 1.02, which is clamped to 1.
            float t = Mathf.Clamp01(time / moveSlotsDuration);

            for (int i = 0; i < slotsArraySize; i++)
            {
                slotsArray[i].rt.anchoredPosition = Vector2.Lerp(startPositionsArray[i], targetPositionsArray[i], t);
            }

            yield return null;
        }

        // Se asegura de que los slots están exactamente en su posición final
        for (int i = 0; i < slotsArraySize; i++)
        {
            slotsArray[i].rt.anchoredPosition = targetPositionsArray[i];
        }

        // Marks the animation as finished, so a later OnEnable does not re-apply the formation.
        moveSlotsCT = null;
    }
    #endregion

    // Actualiza la formación del equipo
    public void UpdateFormation(TacticType tacticType)
    {
        // Actualiza la formación y almacena los datos en caché
        SetFormation(tacticType);
        // SetFormation changes only the visuals. The tactic is stored here so that SaveData writes
        // it.
        TeamPanel.Instance.UpdateTeamTactic(tacticType);
    }
    
    // --------------------------------------------------
    // Métodos privados
    // --------------------------------------------------
    private void UpdateFormationColors(CardSlotTemplate[] templateArray)
    {
        CardSlot[] slotsArray = TeamPanel.Instance.teamCards.slotsArray;

        for (int i = 0; i < slotsArray.Length; i++)
        {
            // templateArray must be at least as long as slotsArray and is indexed by slot.
            slotsArray[i].UpdateBorderColor(templateArray[i].positionColor);
        }
    }
}
