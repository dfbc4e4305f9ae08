/*
 * Runs a two-step card exchange. The first card passed to OpenPanel becomes card A: this panel and
 * a focus overlay open, and the team cards, position buttons and bench cards move under temporary
 * parents. A later, different card becomes card B and reveals its info and the change button.
 * ChangeCard gives both cards to the swap controller, then CancelChangeCard puts the original
 * parents back, clears both selections and the team panel's selected card, and closes the overlay
 * and this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;

public class CardChangePanel : MonoBehaviour
{
    [Header("Configuración")]
    [SerializeField] private GameObject focusOverlayGO;

    [SerializeField] private RectTransform teamCardsRT;
    [SerializeField] private RectTransform positionButtonsRT;
    [SerializeField] private RectTransform benchCardsRT;

    /// <summary>
    /// Parents the three rects go back to on close; the temporary parents below hold them while the
    /// panel is open.
    /// </summary>
    [SerializeField] private RectTransform tcOriginalParentRT;
    [SerializeField] private RectTransform pbOriginalParentRT;
    [SerializeField] private RectTransform bcOriginalParentRT;

    [SerializeField] private RectTransform tcTemporaryParentRT;
    [SerializeField] private RectTransform pbTemporaryParentRT;
    [SerializeField] private RectTransform bcTemporaryParentRT;

    /// <summary>
    /// True from the first OpenPanel until CancelChangeCard. It decides whether the next OpenPanel
    /// picks card A or card B, and CardInfoPanel reads it to send a tapped card here.
    /// </summary>
    public bool isOpen;

    [Header("Carta A")]
    [SerializeField, FormerlySerializedAs("cardA")] private CardInfo infoA;
    [Header("Carta B")]
    [SerializeField, FormerlySerializedAs("cardB")] private CardInfo infoB;
    [SerializeField] private GameObject infoBGO;
    [SerializeField] private Button changeButton;

    /// <summary>
    /// Groups one side's selected card with the UI that shows it, so the same fill methods serve
    /// both A and B.
    /// </summary>
    [System.Serializable]
    public class CardInfo
    {
        public PlayerCard selectedCard;
        public GameObject statsGO;
        public Image rarityBGImage;
        public Image portraitImage;
        public TextMeshProUGUI averageText;
        public TextMeshProUGUI positionText;
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI levelText;
        public TextMeshProUGUI copiesText;
        public TextMeshProUGUI[] statTextsArray;
    }

    /// <summary>
    /// Fills one side's header from a character; the average is floored, so 78.6 shows as 78, and
    /// copies read as owned over required, such as 3/10.
    /// </summary>
    private void UpdateInfo(
        PlayerCharacter character,
        Image rarityBGImage,
        Image portraitImage,
        TextMeshProUGUI averageText,
        TextMeshProUGUI positionText,
        TextMeshProUGUI nameText,
        TextMeshProUGUI levelText,
        TextMeshProUGUI copiesText)
    {
        rarityBGImage.color = character.rarity.GetColor();
        portraitImage.sprite = character.portraitSprite;

        averageText.text = Mathf.FloorToInt(character.GetAverage()).ToString();

        positionText.text = character.position.GetKey().ToUpper();
        positionText.color = character.position.GetColor();

        nameText.text = character.name;
        levelText.text = character.level.ToString();
        copiesText.text = $"{character.copies}/{character.copiesRequired}";
    }

    private void UpdateStatTexts(TextMeshProUGUI[] textsArray, PlayerCharacter character)
    {
        // The order here decides which text shows which stat, from shot at index 0 to reach at
        // index 7, so the inspector array must follow the same order.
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

        // Stops at the shorter array, so with fewer than eight texts the later stats simply aren't
        // shown.
        for (int i = 0; i < textsArray.Length && i < characterStatsArray.Length; i++)
        {
            textsArray[i].text = Mathf.FloorToInt(characterStatsArray[i]).ToString();
        }
    }

    public void OpenPanel(PlayerCard card)
    {
        if (!isOpen)
        {
            isOpen = true;
            infoA.selectedCard = card;

            UIManager uiManager = UIManager.Instance;
            uiManager.OpenPanel(gameObject);
            uiManager.OpenPanel(focusOverlayGO);

            teamCardsRT.SetParent(tcTemporaryParentRT);
            positionButtonsRT.SetParent(pbTemporaryParentRT);
            benchCardsRT.SetParent(bcTemporaryParentRT);

            UpdateInfo(
                infoA.selectedCard.character,
                infoA.rarityBGImage,
                infoA.portraitImage,
                infoA.averageText,
                infoA.positionText,
                infoA.nameText,
                infoA.levelText,
                infoA.copiesText);

            UpdateStatTexts(infoA.statTextsArray, infoA.selectedCard.character);
        }
        else
        {
            // Picking card A again while the panel is open is ignored, and card B stays as it was.
            if (card == infoA.selectedCard)
            {
                Debug.Log("Carta igual a la seleccionada.");
                return;
            }

            infoB.selectedCard = card;
            infoBGO.SetActive(true);
            changeButton.gameObject.SetActive(true);

            // Disabled only when both cards are on the bench, the pair the swap controller would
            // cancel anyway.
            changeButton.interactable =
                !(
                    infoA.selectedCard.currentZone == CardZone.Bench
                    &&
                    card.currentZone == CardZone.Bench
                );

            UpdateInfo(
                infoB.selectedCard.character,
                infoB.rarityBGImage,
                infoB.portraitImage,
                infoB.averageText,
                infoB.positionText,
                infoB.nameText,
                infoB.levelText,
                infoB.copiesText);

            UpdateStatTexts(infoB.statTextsArray, infoB.selectedCard.character);
        }
    }

    public void ChangeCard()
    {
        // The swap runs before the reset because CancelChangeCard nulls both selected cards.
        GameManager.Instance.cardSwap.HandleSwap(infoA.selectedCard, infoB.selectedCard);
        CancelChangeCard();
    }

    public void CancelChangeCard()
    {
        isOpen = false;

        teamCardsRT.SetParent(tcOriginalParentRT);
        positionButtonsRT.SetParent(pbOriginalParentRT);
        benchCardsRT.SetParent(bcOriginalParentRT);

        infoA.selectedCard = null;
        infoB.selectedCard = null;

        infoBGO.SetActive(false);
        changeButton.gameObject.SetActive(false);

        TeamPanel.Instance.currentSelectedCard = null;

        UIManager uiManager = UIManager.Instance;
        uiManager.ClosePanel(focusOverlayGO);
        uiManager.ClosePanel(gameObject);
    }
}
