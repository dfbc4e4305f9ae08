/*
 * Lets the player jump the bench list to a position section, and marks which section is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionButtons : MonoBehaviour
{
    [System.Serializable]
    public class PositionButton
    {
        public Button positionButton;
        public FootballPosition position;
    }

    [SerializeField] private PositionButton[] positionButtonsArray;

    private void Start()
    {
        SetButtons();
    }

    private void SetButtons()
    {
        foreach (PositionButton button in positionButtonsArray)
        {
            button.positionButton.onClick.RemoveAllListeners();
            button.positionButton.onClick.AddListener(() => SelectPosition(button.position));
        }
    }

    /// <summary>
    /// The button whose position equals currentSection is disabled and all the others are enabled,
    /// so the section already in view can't be picked again.
    /// </summary>
    public void UpdateButtons(FootballPosition currentSection)
    {
        foreach (PositionButton button in positionButtonsArray)
        {
            button.positionButton.interactable = (currentSection != button.position);
        }
    }

    private void SelectPosition(FootballPosition position)
    {
        TeamPanel.Instance.benchCards.ScrollToSection(position);
    }
}
