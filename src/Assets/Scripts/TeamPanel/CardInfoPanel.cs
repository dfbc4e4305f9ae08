/*
 * Shows a full detail view of one card and also routes taps. While the change panel is open, a
 * tapped card goes there as card B instead of opening this view. Otherwise the card is stored as
 * currentCard, every field is filled from its character and the panel opens. Upgrades and the test
 * keys change the character, then RefreshInfo redraws the numbers both on the card and here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CardInfoPanel : MonoBehaviour
{
    [Header("Configuración")]
    [SerializeField] private Image rarityBGImage;
    [SerializeField] private Image characterImage;

    [SerializeField] private TextMeshProUGUI averageText;
    [SerializeField] private TextMeshProUGUI positionText;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI copiesText;
    [SerializeField] private TextMeshProUGUI rarityText;
    [SerializeField] private TextMeshProUGUI abilityText;

    [SerializeField] private TextMeshProUGUI[] statTextsArray;

    [SerializeField] private TextMeshProUGUI preferredFootText;
    [SerializeField] private TextMeshProUGUI heightText;

    [SerializeField] private TextMeshProUGUI descriptionText;


    [Header("Estado")]
    public PlayerCard currentCard;

    /// <summary>
    /// Polls the test keys every frame; they all act on currentCard, so they need a card to be
    /// shown.
    /// </summary>
    private void Update()
    {
        HandleDebugInputs();
    }

    /// <summary>
    /// Keys 1 and 0 raise and lower the level, and 2 and 9 add or remove one copy; RefreshInfo
    /// follows each change so the card and the panel agree.
    /// </summary>
    private void HandleDebugInputs()
    {
        // Test subir nivel.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Debug.Log("Subir nivel.");
            currentCard.character.LevelUpTest();

            RefreshInfo();
        }

        // Test bajar nivel.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Debug.Log("Bajar nivel.");
            currentCard.character.LevelDown();

            RefreshInfo();
        }

        // Test copias +1.
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Debug.Log("Aumentar copia.");
            currentCard.character.AddCopies(1);

            RefreshInfo();
        }

        // Test copias -1.
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            Debug.Log("Disminuir copia.");
            currentCard.character.RemoveCopies(1);

            RefreshInfo();
        }
    }

    public void UpdateInfo()
    {
        PlayerCharacter character = currentCard.character;

        rarityBGImage.color = character.rarity.GetColor();
        characterImage.sprite = character.characterSprite;

        UpdateAverageText();

        FootballPosition position = character.position;
        positionText.text = position.GetKey().ToUpper();
        positionText.color = position.GetColor();

        nameText.text = character.name;

        UpdateLevelText();
        UpdateCopiesText();

        rarityText.text = character.rarity.GetName();

        UpdateStatsTexts();

        descriptionText.text = character.description;
    }

    private void UpdateAverageText()
    {
        // Floors instead of rounding, so an average of 82.9 shows as 82.
        averageText.text = Mathf.FloorToInt(currentCard.character.GetAverage()).ToString();
    }

    private void UpdateLevelText()
    {
        levelText.text = currentCard.character.level.ToString();
    }

    public void UpdateCopiesText()
    {
        copiesText.text = $"{currentCard.character.copies}/{currentCard.character.copiesRequired}";
    }

    private void UpdateStatsTexts()
    {
        PlayerCharacter character = currentCard.character;

        float[] characterStatsArray = new float[] {
            character.currentShot,
            character.currentSpeed,
            character.currentDribble,
            character.currentPass,
            character.currentDefense,
            character.currentStamina,
            character.currentReflexes,
            character.currentReach
        };

        for (int i = 0; i < statTextsArray.Length && i < characterStatsArray.Length; i++)
        {
            statTextsArray[i].text = Mathf.FloorToInt(characterStatsArray[i]).ToString();
        }
    }

    /// <summary>
    /// Redraws the average, level and copies on the card, then the average, level, copies and stats
    /// here. Name, portrait, rarity and description keep what UpdateInfo set.
    /// </summary>
    private void RefreshInfo()
    {
        currentCard.UpdateAverageText();
        currentCard.UpdateLevelText();
        currentCard.UpdateCopiesText();

        UpdateAverageText();
        UpdateLevelText();
        UpdateCopiesText();
        UpdateStatsTexts();
    }

    public void OpenPanel(PlayerCard card)
    {
        CardChangePanel changePanel = TeamPanel.Instance.cardChangePanel;

        // While a change is in progress the tap picks card B, and this panel stays closed with
        // currentCard untouched.
        if (changePanel.isOpen)
        {
            Debug.Log("Asignando Carta B directamente.");

            changePanel.OpenPanel(card);
        }
        else
        {
            currentCard = card;
            UpdateInfo();

            UIManager.Instance.OpenPanel(gameObject);
        }
    }

    public void ClosePanel()
    {
        currentCard = null;
        // Also clears the team panel's selection, so the next tap starts fresh.
        TeamPanel.Instance.currentSelectedCard = null;

        UIManager.Instance.ClosePanel(gameObject);
    }

    public void UpgradeCard()
    {
        // When CanLevelUp refuses, only a warning is logged and nothing is redrawn.
        if (!currentCard.character.CanLevelUp())
        {
            Debug.LogWarning("No se puede subir de nivel.");
            return;
        }

        Debug.Log("Mejorar carta.");

        currentCard.character.LevelUp();

        RefreshInfo();
    }

    public void OpenChangePanel()
    {
        // Called before currentCard is cleared on the next line; if the change panel is closed,
        // this card becomes card A.
        TeamPanel.Instance.cardChangePanel.OpenPanel(currentCard);

        currentCard = null;
        UIManager.Instance.ClosePanel(gameObject);
    }
}
