/*
 * Fills the end-of-match screen from the two scores. A draw uses the victory background with team
 * 1 shown Stunned, a win shows team 1 Idle, and a loss uses the defeat background with team 2
 * shown Idle. The display figures copy each player's character and selected skin from
 * MatchManager, so they match the match look. The chosen background is then copied to every border
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour
{
    [SerializeField] private GameObject titleText;
    [SerializeField] private GameObject pointsText;
    [SerializeField] private Image BG;
    [SerializeField] private Image[] extraBG;
    [SerializeField] private Sprite VictoryBG;
    [SerializeField] private Sprite DefeatBG;
    [SerializeField] private CustomAnimator[] Team;

    public void SetGameOver(int points1, int points2)
    {
        // The score reads as "points1-points2", e.g. 2-1.
        SetTextToChildren(pointsText, $"{points1}-{points2}");

        if (points1 == points2)
        {
            BG.sprite = VictoryBG;
            SetTextToChildren(titleText, "Empate");

            // Filled up to the smaller of the display slots and the team size; extra slots keep
            // whatever they showed before.
            for (int i = 0; i < Mathf.Min(Team.Length, MatchManager.Instance.Team1.Length); i++)
            {
                Team[i].character = MatchManager.Instance.Team1[i].character;
                Team[i].SetSkin(MatchManager.Instance.Team1[i].sr.GetComponent<SoccerPlayerAnimController>().selectedSkin);
                Team[i].PlayAnimation("Stunned");
            }
        }
        else if (points1 > points2)
        {
            BG.sprite = VictoryBG;
            SetTextToChildren(titleText, "¡Victoria!");

            for (int i = 0; i < Mathf.Min(Team.Length, MatchManager.Instance.Team1.Length); i++)
            {
                Team[i].character = MatchManager.Instance.Team1[i].character;
                Team[i].SetSkin(MatchManager.Instance.Team1[i].sr.GetComponent<SoccerPlayerAnimController>().selectedSkin);
                Team[i].PlayAnimation("Idle");
            }
        }
        else
        {
            BG.sprite = DefeatBG;
            SetTextToChildren(titleText, "Derrota...");

            for (int i = 0; i < Mathf.Min(Team.Length, MatchManager.Instance.Team2.Length); i++)
            {
                Team[i].character = MatchManager.Instance.Team2[i].character;
                Team[i].SetSkin(MatchManager.Instance.Team2[i].sr.GetComponent<SoccerPlayerAnimController>().selectedSkin);
                Team[i].PlayAnimation("Idle");
            }
        }

        // Cambiar el fondo de los bordes
        if (extraBG != null)
        {
            // The loop follows the three branches so that borders get whichever background was
            // just chosen.
            foreach (var b in extraBG)
            {
                if (b != null)
                    b.sprite = BG.sprite;
            }
        }
    }

    /// <summary>
    /// Writes the same text to every direct child that has a Text; grandchildren are not searched
    /// and the parent's own Text is ignored.
    /// </summary>
    private void SetTextToChildren(GameObject parent, string text)
    {
        foreach (Transform child in parent.transform)
            if (child.TryGetComponent<Text>(out Text result))
                result.text = text;
    }
}
