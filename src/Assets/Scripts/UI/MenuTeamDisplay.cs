/*
 * Shows portraits of the team being built in the menu. When a TeamDataHolder exists, UpdateDisplay
 * first stores TeamPanel's current team and tactic there, then draws from it. Otherwise it draws
 * straight from TeamPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTeamDisplay : MonoBehaviour
{
    public static MenuTeamDisplay Instance;
    [SerializeField] private Image[] playerImages;

    void Awake()
    {
        // A second instance leaves the static pointing at the first.
        if (Instance == null)
            Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void UpdateDisplay()
    {
        if (TeamDataHolder.Instance != null && TeamPanel.Instance != null)
        {
            TeamDataHolder.Instance.SetTeam1(TeamPanel.Instance.currentTeamCharactersArray, TeamPanel.Instance.currentTeamTacticType);

            SetPlayerImages(TeamDataHolder.Instance.GetTeam1());
        }
        else if (TeamPanel.Instance != null)
        {
            SetPlayerImages(TeamPanel.Instance.currentTeamCharactersArray);
        }
    }

    private void SetPlayerImages(PlayerCharacter[] characters)
    {
        // Only the smaller count is drawn; each portrait is the first sprite of the character's
        // first skin.
        for (int i = 0; i < Mathf.Min(characters.Length, playerImages.Length); i++)
        {
            playerImages[i].sprite = characters[i].playerVisualsData.playerSkins[0].sprites[0];
        }
    }



}
