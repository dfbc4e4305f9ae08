/*
 * Shows a player's name, short species, portrait and position icon. A null player blanks the
 * panel, and a repeat of the same GameObject name is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharInfoUIElement : MonoBehaviour
{
    [SerializeField] private Text charName;
    private string currentPlayerName;
    [SerializeField] private Image charImage;
    [SerializeField] private Image charIcon;
    [SerializeField] private Sprite[] charIcons;

    public void SetInfo(SoccerPlayer player)
    {
        if (player == null)
        {
            charName.text = "";
            // Making the images fully transparent hides them without disabling them, and resetting
            // the cached name makes the next player redraw.
            charImage.color = new Color(0, 0, 0, 0);
            charIcon.color = new Color(0, 0, 0, 0);
            currentPlayerName = null;
            return;
        }

        if (currentPlayerName == player.gameObject.name)
            return;
        
        currentPlayerName = player.gameObject.name;

        charImage.color = new Color(1, 1, 1, 1);
        charIcon.color = new Color(1, 1, 1, 1);
        string species = player.character.species;
        // Only the species text before its first space is shown, so "A B" becomes "A"; a species
        // with no space stays whole.
        int separatorIndex = species.IndexOf(' ');
        if (separatorIndex >= 0)
        {
            species = species.Substring(0, separatorIndex);
        }

        charName.text = player.character.name + "\n[" + species + "]";
        // The portrait is the first sprite of the skin chosen on the player's
        // SoccerPlayerAnimController, found on its sprite renderer's object.
        charImage.sprite = player.character.playerVisualsData.playerSkins[player.sr.GetComponent<SoccerPlayerAnimController>().selectedSkin].sprites[0];
        // The position enum is clamped to the icons available: value 7 with 4 icons shows icon 3.
        charIcon.sprite = charIcons[Mathf.Clamp((int)player.currentFBPosition, 0, charIcons.Length - 1)];
    }
}
