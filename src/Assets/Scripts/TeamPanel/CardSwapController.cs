using UnityEngine;

public class CardSwapController : MonoBehaviour
{
    /// <summary>
    /// Rules: two bench cards, and the first returns to its previous slot. Two team cards are
    /// swapped locally. One of each makes a cross swap. Same and different positions differ only in
    /// the log message.
    /// </summary>
    public void HandleSwap(PlayerCard cardA, PlayerCard cardB)
    {
        bool isAInTeam = cardA.currentZone == CardZone.Team;
        bool isBInTeam = cardB.currentZone == CardZone.Team;

        // Cancel the swap if both cards are in the bench.
        if (!isAInTeam && !isBInTeam)
        {
            CancelSwap(cardA);
            return;
        }

        // Allow a card to be swapped with another card if both are in the team.
        if (isAInTeam && isBInTeam)
        {
            SwapLocal(cardA, cardB);
            return;
        }

        // Identify team card and bench card.
        PlayerCard teamCard = isAInTeam ? cardA : cardB;
        PlayerCard benchCard = isAInTeam ? cardB : cardA;

        // Allow a cross swap if both cards belong to the same position.
        if (teamCard.character.position == benchCard.character.position)
        {
            SwapSamePosition(teamCard, benchCard);
        }
        // Otherwise, cross swap cards of different positions.
        else
        {
            SwapDifferentPosition(teamCard, benchCard);
        }
    }

    private void SwapSamePosition(PlayerCard teamCard, PlayerCard benchCard)
    {
        SwapCross(teamCard, benchCard);

        Debug.Log("Intercambio de la misma posición.");
    }

    private void SwapDifferentPosition(PlayerCard teamCard, PlayerCard benchCard)
    {
        SwapCross(teamCard, benchCard);

        Debug.Log("Intercambio de diferente posición.");
    }

    private void SwapCross(PlayerCard teamCard, PlayerCard benchCard)
    {
        CardSlot teamSlot = teamCard.GetSlot();
        CardSlot benchSlot = benchCard.GetSlot();

        // Slots are exchanged first. BenchCards.UpdateCards then re-sorts the bench sections, so
        // the team card may move again from the slot it gets here.
        teamSlot.UpdateCard(benchCard);
        benchSlot.UpdateCard(teamCard);

        // Both calls receive the cards in their pre-swap roles: teamCard was in the team,
        // benchCard on the bench.
        TeamPanel.Instance.teamCards.UpdateCardsCross(teamCard, benchCard);
        TeamPanel.Instance.benchCards.UpdateCards(teamCard, benchCard);

        Debug.Log("Intercambio cruzado.");
    }

    private void SwapLocal(PlayerCard cardA, PlayerCard cardB)
    {
        CardSlot slotA = cardA.GetSlot();
        CardSlot slotB = cardB.GetSlot();

        slotA.UpdateCard(cardB);
        slotB.UpdateCard(cardA);

        TeamPanel.Instance.teamCards.UpdateCardsLocal(cardA, cardB);

        Debug.Log("Intercambio local.");
    }

    private void CancelSwap(PlayerCard cardA)
    {
        cardA.ReturnToPreviousSlot();

        Debug.Log("Intercambio cancelado.");
    }
}
