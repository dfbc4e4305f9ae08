/*
 * Holds at most one card, places it under slotRT, and passes cards dropped on it to the swap
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class CardSlot : MonoBehaviour
{
    public PlayerCard currentCard;
    public RectTransform slotRT;

    [SerializeField] private Image borderImage;

    [HideInInspector] public RectTransform rt;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    public void HandleDrop(PlayerCard droppedCard)
    {
        // Dropping a card back onto its own previous slot does nothing, so no swap runs.
        if (droppedCard.previousSlot == this) return;

        droppedCard.wasDropped = true;
        GameManager.Instance.cardSwap.HandleSwap(droppedCard, currentCard);
    }

    public void SetCard(PlayerCard card)
    {
        currentCard = card;

        // After these two lines both of the card's slot references point to this slot.
        card.currentSlot = this;
        card.previousSlot = card.currentSlot;
    }

    public void UpdateCard(PlayerCard card)
    {
        ClearCard();
        SetCard(card);

        // Place the card under this slot's slotRT.
        card.rt.SetParent(slotRT);

        card.ResetRectTransform();
    }

    public void UpdateBorderColor(Color color)
    {
        borderImage.color = color;
    }

    public void ClearCard()
    {
        currentCard = null;
    }
}
