/*
 * Links each configured button to applying its tactic to the team formation. Old listeners are
 * cleared first, and the loop variable is captured fresh on each pass, so every button keeps its
 * own tactic.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormationButtons : MonoBehaviour
{
    [System.Serializable]
    public class FormationButton
    {
        public Button formationButton;
        public TacticType tacticType;
    }

    [SerializeField] private FormationButton[] formationButtonsArray;

    private void Start()
    {
        SetButtons();
    }

    private void SetButtons()
    {
        foreach (FormationButton button in formationButtonsArray)
        {
            button.formationButton.onClick.RemoveAllListeners();
            button.formationButton.onClick.AddListener(() => ApplyTactic(button.tacticType));
        }
    }

    private void ApplyTactic(TacticType tacticType)
    {
        TeamPanel.Instance.teamFormation.UpdateFormation(tacticType);
    }
}
