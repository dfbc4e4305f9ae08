/*
 * Shows one PlayerCharacter as a card: portrait, name with the first word of its species,
 * description, position, stats, rarity, a rarity-coloured background and a position icon.
 * AgregarCartaAlEquipo pushes the shown card into MatchManager's Team1 by replacing the player
 * with the same position, then has MatchManager prepare the teams again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TestCardDisplay : MonoBehaviour
{
    private PlayerCharacter cartaActual;

    [Header("UI Referencias")]
    [SerializeField] private Image imageCard;
    [SerializeField] private Text nameText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text positionText;
    [SerializeField] private Text statsText;
    [SerializeField] private Text rarityText;
    [SerializeField] private Image bg;
    [SerializeField] private GameObject icons;

    /// <summary>
    /// Muestra datos de una carta recibida como parámetro.
    /// </summary>
    public void MostrarCarta(PlayerCharacter character)
    {
        cartaActual = character;
        ActualizarUI();
    }

    /// <summary>
    /// Agrega la carta actual (si no es null) al equipo 1, reemplazando el jugador existente por posición.
    /// </summary>
    public void AgregarCartaAlEquipo()
    {
        if (cartaActual == null)
        {
            Debug.LogWarning("No hay carta seleccionada para agregar.");
            return;
        }

        // Only the first Team1 player with the card's position is updated. If no player has that
        // position, nothing is replaced, but PrepareTeams still runs.
        int playerIndex = MatchManager.Instance.Team1.ToList().FindIndex(x => x.character.position == cartaActual.position);
        if (playerIndex >= 0)
        {
            MatchManager.Instance.Team1[playerIndex].UpdateCharacter(cartaActual);
            Debug.Log($"Carta agregada al equipo: {cartaActual.name} ({cartaActual.position})");
        }
        MatchManager.Instance.PrepareTeams();
    }

    /// <summary>
    /// Actualiza toda la UI con los datos de cartaActual.
    /// </summary>
    private void ActualizarUI()
    {
        if (cartaActual == null) return;

        // Imagen
        if (imageCard != null)
        {
            imageCard.sprite = cartaActual.portraitSprite;
        }

        // Nombre y especie
        if (nameText != null)
        {
            string species = cartaActual.species;
            // Only the first word of the species is kept, so "Gato doméstico atigrado" is shown as
            // [Gato]. A species without spaces is shown whole.
            int index = species.IndexOf(' ');
            if (index >= 0)
            {
                species = species[..index];
            }
            nameText.text = $"{cartaActual.name}\n[{species}]";
        }

        // Descripción
        if (descriptionText != null)
        {
            descriptionText.text = cartaActual.description;
        }

        // Posición
        if (positionText != null)
        {
            positionText.text = $"Posición: {cartaActual.position}";
        }

        // Estadísticas
        if (statsText != null)
        {
            statsText.text = cartaActual.GetStatsText();
        }

        // Rareza
        if (rarityText != null)
        {
            rarityText.text = cartaActual.rarity.ToString();
        }

        // Fondo según rareza
        if (bg != null)
        {
            // Gray remains for any rarity that the switch does not list.
            Color rarityColor = Color.gray;
            switch (cartaActual.rarity)
            {
                case CardRarity.Common:
                    // Colours are given as 0–255 channel values divided by 255, because Color
                    // takes values from 0 to 1.
                    rarityColor = new Color(131f / 255f, 1f, 97f / 255f);    
                    break;
                case CardRarity.Rare:
                    rarityColor = new Color(49f / 255f, 96f / 255f, 232f / 255f);    
                    break;
                case CardRarity.Epic:
                    rarityColor = new Color(191f / 255f, 17f / 255f, 194f / 255f);    
                    break;
                case CardRarity.Legendary:
                    rarityColor = new Color(245f / 255f, 114f / 255f, 22f / 255f);    
                    break;
                case CardRarity.Mythic:
                    rarityColor = new Color(1f, 56f / 255f, 56f / 255f);    
                    break;
            }
            bg.color = rarityColor;
        }

        if (icons != null && icons.transform.childCount > 0)
        {
            // The child index is the numeric value of the position enum, so the icon children must
            // follow FootballPosition's order. This activates the matching icon and does not
            // deactivate icons turned on by earlier cards.
            icons.transform.GetChild((int)cartaActual.position).gameObject.SetActive(true);
        }
    }
}
