/*
 * Data that pairs a formation's tactic type with its slot template rects and position colors.
 */
using UnityEngine;

[System.Serializable]
public class CardSlotTemplate
{
    public RectTransform slotTemplateRT;
    public Color positionColor;
}

public class FormationTemplate : MonoBehaviour
{
    public CardSlotTemplate[] slotTemplatesArray;
    public TacticType tacticType;
}
