using UnityEngine;
using TMPro;

// Este script muestra información sobre la formación y el estilo táctico en la UI.
public class TacticInfo : MonoBehaviour
{
    // --------------------------------------------------
    // Referencias a los textos de UI
    // --------------------------------------------------
    // TextMeshProUGUI para mostrar el nombre de la formación.
    [SerializeField] private TextMeshProUGUI formationNameText;

    // TextMeshProUGUI para mostrar el nombre del estilo.
    [SerializeField] private TextMeshProUGUI styleNameText;

    // --------------------------------------------------
    // Métodos públicos
    // --------------------------------------------------

    // Actualiza los textos de formación y estilo con los datos del template.
    public void UpdateInfoText(FormationTemplate template)
    {
        // Both texts are read from template.tacticType, so template must not be null; a null
        // template throws in the first call and neither text changes.
        UpdateFormationNameText(template);
        UpdateStyleNameText(template);
    }

    // --------------------------------------------------
    // Métodos privados
    // --------------------------------------------------

    // Actualiza el texto del nombre de la formación.
    private void UpdateFormationNameText(FormationTemplate template)
    {
        // The name comes from the template's tacticType, not from the template itself, so
        // templates sharing a tactic show the same text.
        formationNameText.text = template.tacticType.GetFormationName();
    }

    // Actualiza el texto del nombre del estilo.
    private void UpdateStyleNameText(FormationTemplate template)
    {
        styleNameText.text = template.tacticType.GetStyleName();
    }
}
