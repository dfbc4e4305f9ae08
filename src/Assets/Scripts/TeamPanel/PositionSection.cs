/*
 * One bench section for a single position. It holds that position's slots and switches between the
 * slot container and a no-players message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(ContentSizeFitter))]
public class PositionSection : MonoBehaviour
{
    public List<CardSlot> slotsList;
    [SerializeField] private GameObject noPlayersGO;

    public RectTransform slotsRT;
    public FootballPosition position;

    [HideInInspector] public RectTransform rt;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Exactly one of the two is active: empty hides the slots and shows the message, and non-empty
    /// does the reverse.
    /// </summary>
    public void RefreshVisual(bool isSectionEmpty)
    {
        // Muestro los slots de cartas.
        slotsRT.gameObject.SetActive(!isSectionEmpty);

        // Muestro el texto "sin jugadores".
        noPlayersGO.SetActive(isSectionEmpty);
    }
}
