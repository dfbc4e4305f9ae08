/*
 * Switches between a players tab and a formations tab through the UI manager, keeping one open and
 * the other closed.
 */
using UnityEngine;
using UnityEngine.UI;

public enum TabType
{
    Players,
    Formations
}

public class TabSelector : MonoBehaviour
{
    [SerializeField] private GameObject playersTabGO;
    [SerializeField] private GameObject formationsTabGO;

    [SerializeField] private Button playersButton;
    [SerializeField] private Button formationsButton;

    [SerializeField] private TabType currentType;

    private void Start()
    {
        SetButtons();
        // force makes the starting tab from the inspector apply, even though currentType already
        // matches it and the early return would otherwise skip it.
        ShowTab(currentType, true);
    }

    private void SetPanel(GameObject panel, bool state)
    {
        if (state)
        {
            UIManager.Instance.OpenPanel(panel);
        }
        else
        {
            UIManager.Instance.ClosePanel(panel);
        }
    }

    private void SetButtons()
    {
        playersButton.onClick.RemoveAllListeners();
        formationsButton.onClick.RemoveAllListeners();

        playersButton.onClick.AddListener(() => ShowTab(TabType.Players));
        formationsButton.onClick.AddListener(() => ShowTab(TabType.Formations));
    }

    private void ShowTab(TabType type, bool force = false)
    {
        // Clicking the tab already shown does nothing.
        if (currentType == type && !force) return;

        currentType = type;

        // Both tabs are set on every switch: the chosen one is opened and the other is closed.
        SetPanel(playersTabGO, type == TabType.Players);
        SetPanel(formationsTabGO, type == TabType.Formations);
    }
}
