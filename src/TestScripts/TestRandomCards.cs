/*
 * Deals random cards from cardList to each display without repeats, removing every pick from the
 * list. If the list runs out, the remaining displays are left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TestRandomCards : MonoBehaviour
{
    [SerializeField] private List<PlayerCharacter> cardList = new List<PlayerCharacter>();

    [SerializeField] private TestCardDisplay[] cardDisplays;

    private void Start()
    {
        foreach (var display in cardDisplays)
        {
            if (cardList.Count <= 0) break;

            // Random.Range with integer bounds excludes the upper bound, so every index in the
            // list can be picked.
            PlayerCharacter card = cardList[Random.Range(0, cardList.Count)];
            cardList.Remove(card);

            display.MostrarCarta(card);
        }
    }
}
