using System;
using UnityEngine;

// Este script gestiona el array de cartas del equipo.
// Es responsable de instanciar, actualizar y reordenar las cartas.
public class TeamCards : MonoBehaviour
{
    // --------------------------------------------------
    // Referencias y datos de cartas
    // --------------------------------------------------
    // Array de cartas actuales del equipo
    [SerializeField] private PlayerCard[] currentCardsArray;

    // Array de slots donde se instancian las cartas del equipo
    public CardSlot[] slotsArray;

    // Array de cartas iniciales del equipo
    private PlayerCard[] initialCardsArray;

    // --------------------------------------------------
    // Métodos públicos
    // --------------------------------------------------

    // Inicializa las cartas del equipo a partir de los personajes proporcionados.
    public void SetCards(PlayerCharacter[] charactersArray)
    {
        // Asegura que el array de cartas iniciales tiene el tamaño correcto
        initialCardsArray = new PlayerCard[slotsArray.Length];

        // Instancia las cartas en los slots
        InstantiateCards(charactersArray);
    }

    // --------------------------------------------------
    // Métodos privados
    // --------------------------------------------------


    #region Set Cards
    private void InstantiateCards(PlayerCharacter[] charactersArray)
    {
        // One card per slot: charactersArray needs at least slotsArray.Length entries. Extra
        // characters are ignored, and too few throws an IndexOutOfRangeException partway through.
        for (int i = 0; i < slotsArray.Length; i++)
        {
            CardSlot slot = slotsArray[i];
            // TeamPanel.Instance must already be set. The card is parented to the slot's
            // RectTransform, so it follows the slot when the slots move.
            GameObject cardGO = Instantiate(TeamPanel.Instance.cardPrefab, slot.slotRT);
            PlayerCard card = cardGO.GetComponent<PlayerCard>();

            // Vincula la carta con su slot
            slot.SetCard(card);

            // Inicializa los datos del personaje y arrays de control
            cardGO.name = charactersArray[i].name;
            card.Setup(charactersArray[i]);
            card.UpdateZone(CardZone.Team);
            // initialCardsArray keeps the spawn order. The array is cloned below, so swaps reorder
            // only currentCardsArray while both arrays share the same card objects.
            initialCardsArray[i] = card;

        }
        
        // Clonamos las cartas iniciales y establecemos las cartas actuales
        currentCardsArray = (PlayerCard[])initialCardsArray.Clone();
    }

    #endregion

    #region Update Methods
    // Intercambia una carta del equipo con una del banquillo
    public void UpdateCardsCross(PlayerCard teamCard, PlayerCard benchCard)
    {
        // Actualizamos la carta correspondiente en el array actual
        int teamCardIndex = Array.IndexOf(currentCardsArray, teamCard);
        // teamCard must be in currentCardsArray. Otherwise IndexOf returns -1 and this write
        // throws. benchCard takes over teamCard's index.
        currentCardsArray[teamCardIndex] = benchCard;

        // Ya no existe en el array, así que lo marcamos como de banquillo
        teamCard.UpdateZone(CardZone.Bench);

        // Actualizamos el array de personajes del equipo
        TeamPanel.Instance.UpdateTeamCharactersCross(teamCard.character, benchCard.character);
    }
    
    // Intercambia dos cartas del equipo de posición
    public void UpdateCardsLocal(PlayerCard cardA, PlayerCard cardB)
    {
        // Obtenemos los indices de las cartas en el array actual
        int indexA = Array.IndexOf(currentCardsArray, cardA);
        // Both cards must be in the current array. If cardA and cardB are the same card, the swap
        // leaves the array unchanged.
        int indexB = Array.IndexOf(currentCardsArray, cardB);

        // Intercambiamos las cartas en el array actual
        (currentCardsArray[indexA], currentCardsArray[indexB]) = (currentCardsArray[indexB], currentCardsArray[indexA]);

        // Actualizamos el array de personajes del equipo
        TeamPanel.Instance.UpdateTeamCharactersLocal(cardA.character, cardB.character);
    }

    #endregion

    #region Manage Behaviours
    #region Drag Ranges
    /// <summary>
    /// Hides every current card's drag range while a drag is in progress and shows them again
    /// afterwards. Every entry must be non-null.
    /// </summary>
    public void UpdateDragRangesState(bool isDragging)
    {
        foreach (var card in currentCardsArray)
        {
            card.dragRangeRT.gameObject.SetActive(!isDragging);
        }
    }
    #endregion
    #endregion
}
