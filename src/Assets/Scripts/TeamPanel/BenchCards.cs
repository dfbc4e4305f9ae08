using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(ScrollRect))]
public class BenchCards : MonoBehaviour
{
    public List<PlayerCard> currentCardsList;

    [SerializeField] private PositionSection[] sectionsArray;
    [SerializeField] private PositionButtons positionButtons;
    [SerializeField] private GameObject slotPrefab;
    [SerializeField] private float fadeInDuration;

    /// <summary>
    /// Holds the cards in the order SetCards created them. currentCardsList starts as a copy of it,
    /// and cross swaps replace entries only in currentCardsList, so the two differ after the first
    /// swap.
    /// </summary>
    private List<PlayerCard> initialCardsList;
    private CanvasGroup cg;
    [HideInInspector] public ScrollRect sr;

    private bool isButtonScrolling = false;

    private void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        sr = GetComponent<ScrollRect>();
    }

    private void Start()
    {
        StartCoroutine(Setup());
    }

    private IEnumerator Setup()
    {
        // Hidden until the fade, and the scroll listener is added only after one frame. Scroll
        // changes during the first frame therefore never reach the position buttons.
        cg.alpha = 0;

        yield return null;

        sr.onValueChanged.AddListener(HandleScrollChanged);

        yield return StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        float elapsed = 0f;
        float start = cg.alpha;
        float target = 1f;

        // With fadeInDuration zero or negative the loop is skipped and alpha jumps straight to 1.
        while (elapsed < fadeInDuration)
        {
            elapsed += Time.deltaTime;
            cg.alpha = Mathf.Lerp(start, target, elapsed / fadeInDuration);
            yield return null;
        }

        cg.alpha = target;
    }

    /// <summary>
    /// Builds one slot and one card per character in sorted order, then hides every section that
    /// got no slots.
    /// </summary>
    public void SetCards(List<PlayerCharacter> charactersList)
    {
        initialCardsList = new List<PlayerCard>();

        var sortedCharactersList = GetSortedCharactersList(charactersList);

        InstantiateCards(sortedCharactersList);

        // Oculto las secciones vacías.
        foreach (PositionSection section in sectionsArray)
        {
            section.RefreshVisual(section.slotsList.Count == 0);
        }
    }

    private void InstantiateCards(List<PlayerCharacter> charactersList)
    {
        foreach (PlayerCharacter character in charactersList)
        {
            PositionSection positionSection = GetSectionByPosition(character.position);
            GameObject slotGO = Instantiate(slotPrefab, positionSection.slotsRT);
            CardSlot slot = slotGO.GetComponent<CardSlot>();

            positionSection.slotsList.Add(slot);

            GameObject cardGO = Instantiate(TeamPanel.Instance.cardPrefab, slot.slotRT);
            PlayerCard card = cardGO.GetComponent<PlayerCard>();

            slot.SetCard(card);

            cardGO.name = character.name;

            card.Setup(character);
            card.UpdateZone(CardZone.Bench);

            initialCardsList.Add(card);
        }
        currentCardsList = new List<PlayerCard>(initialCardsList);
    }

    private List<PlayerCharacter> GetSortedCharactersList(List<PlayerCharacter> charactersList)
    {
        // Position sorts first, so each section receives its cards contiguously. Inside a section
        // the order is higher rarity first, then higher id, the same order GetSortedCardsList
        // gives, so RefreshSection reproduces it.
        var sorted = charactersList
            .OrderByDescending(c => c.position)
            .ThenByDescending(c => c.rarity)
            .ThenByDescending(c => c.id)
            .ToList();

        return sorted;
    }

    private PositionSection GetSectionByPosition(FootballPosition position)
    {
        PositionSection section = System.Array.Find(sectionsArray, s => s.position == position);
        // A position with no matching section falls back to the first section in sectionsArray.
        return (section != null) ? section : sectionsArray[0];
    }

    public void UpdateCards(PlayerCard teamCard, PlayerCard benchCard)
    {
        // benchCard must be in currentCardsList. Otherwise IndexOf gives -1 and the indexer throws
        // ArgumentOutOfRangeException.
        int index = currentCardsList.IndexOf(benchCard);

        // The team card takes the bench card's entry, so it is now counted under its own position
        // on the bench.
        currentCardsList[index] = teamCard;

        benchCard.UpdateZone(CardZone.Team);

        var startCharacter = teamCard.character;
        var endCharacter = benchCard.character;

        var startPosition = startCharacter.position;
        var endPosition = endCharacter.position;

        // startPosition's section gained the team card and endPosition's lost the bench card. When
        // both are the same position, one refresh covers both.
        RefreshSection(startPosition);

        if (startPosition != endPosition)
        {
            RefreshSection(endPosition);
        }

        TeamPanel.Instance.UpdateBenchCharacters(startCharacter, endCharacter);
    }

    public void UpdateDragRangesState(bool isDragging)
    {
        foreach (PlayerCard card in currentCardsList)
        {
            card.dragRangeRT.gameObject.SetActive(!isDragging);
        }
    }

    public void RefreshSection(FootballPosition position)
    {
        PositionSection section = GetSectionByPosition(position);

        var cardsList = currentCardsList
            .Where(c => c.character.position == position)
            .ToList();

        cardsList = GetSortedCardsList(cardsList);

        var sectionSlotsList = section.slotsList;

        // Adds slots until there is one per card. Existing slots are reused.
        while (sectionSlotsList.Count < cardsList.Count)
        {
            GameObject slotGO = Instantiate(slotPrefab, section.slotsRT);
            CardSlot slot = slotGO.GetComponent<CardSlot>();

            sectionSlotsList.Add(slot);
        }

        // Cards are sorted, so slot i always shows the i-th card by rarity, then id.
        for (int i = 0; i < cardsList.Count; i++)
        {
            sectionSlotsList[i].UpdateCard(cardsList[i]);
        }

        var extraSlots = new List<CardSlot>();

        // Trailing slots come off the list and are hidden now, so the layout rebuild below no
        // longer counts them. They are destroyed a frame later.
        while (sectionSlotsList.Count > cardsList.Count)
        {
            var slot = sectionSlotsList[sectionSlotsList.Count - 1];

            sectionSlotsList.RemoveAt(sectionSlotsList.Count - 1);

            extraSlots.Add(slot);

            // Ocultar visualmente el slot.
            slot.gameObject.SetActive(false);
        }

        // Actualizo la visibilidad de la sección para que si no hay cartas aparezca el texto "sin jugadores", etc.
        section.RefreshVisual(sectionSlotsList.Count == 0);

        // Fuerzo la reconstrucción del layout y aplico el cálculo inmediatamente.
        // De no usar esto, se toma el tammaño (height) de la sección actual hasta que se termina el cálculo del layout
        // y hasta ese punto, los slots extras afectan negativamente en el reposicionamiento del ScrollRect, causando
        // que el slot que se reduziría de cero a su tamaño real no impacte visualmente y se vea como si no se redujera.
        LayoutRebuilder.ForceRebuildLayoutImmediate(section.rt);

        StartCoroutine(DestroyEmptySlot(extraSlots));
    }

    private IEnumerator DestroyEmptySlot(List<CardSlot> emptySlotsList)
    {
        // Waits one frame so destruction happens after the forced layout rebuild and scroll
        // repositioning.
        yield return null;

        foreach (CardSlot slot in emptySlotsList)
        {
            Destroy(slot.gameObject);
        }
    }

    private List<PlayerCard> GetSortedCardsList(List<PlayerCard> cardList)
    {
        var sorted = cardList
            .OrderByDescending(c => c.character.rarity)
            .ThenByDescending(c => c.character.id)
            .ToList();

        return sorted;
    }

    private void HandleScrollChanged(Vector2 value)
    {
        // Scroll changes caused by ScrollToSection are ignored until the next frame, so the button
        // chosen there is not overwritten.
        if (isButtonScrolling) return;

        FootballPosition currentSection = GetCurrentSection();
        positionButtons.UpdateButtons(currentSection);
    }

    private FootballPosition GetCurrentSection()
    {
        RectTransform viewportRT = sr.viewport;

        // Get viewport's corners.
        Vector3[] viewportCorners = new Vector3[4];
        viewportRT.GetWorldCorners(viewportCorners);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 1 is the
        // top edge and index 0 the bottom.
        float viewportTopY = viewportCorners[1].y;

        // Prepare variables.
        float minimumDistance = float.MaxValue;
        PositionSection closestSection = null;

        // Go through each section.
        foreach (PositionSection section in sectionsArray)
        {
            Vector3[] corners = new Vector3[4];
            section.rt.GetWorldCorners(corners);

            float sectionTopY = corners[1].y;
            float sectionBottomY = corners[0].y;

            // If currently inside viewport.
            if (sectionTopY >= viewportTopY && sectionBottomY <= viewportTopY)
            {
                return section.position;
            }

            // Measure the distance between the section's top side and the top side of the viewport.
            float distance = Mathf.Abs(sectionTopY - viewportTopY);

            if (distance < minimumDistance)
            {
                minimumDistance = distance;
                closestSection = section;
            }
        }

        // If there's no section currently inside the viewport, return the closest one.
        return (closestSection != null) ? closestSection.position : sectionsArray[0].position;
    }

    public void ScrollToSection(FootballPosition position)
    {
        // Stays true until ResetButtonScrollState runs on the next frame.
        isButtonScrolling = true;

        RectTransform targetRT = GetSectionByPosition(position).rt;

        // Normalize the position of the section and put it in the ScrollRect.
        sr.verticalNormalizedPosition = GetSectionNormalized(targetRT);

        positionButtons.UpdateButtons(position);
        StartCoroutine(ResetButtonScrollState());
    }

    /// <summary>
    /// Assumes the section's anchoredPosition.y is its offset from the top of the content, growing
    /// negative downwards, hence the Abs.
    /// </summary>
    private float GetSectionNormalized(RectTransform targetRT)
    {
        // Get the maximum amount the content can be scrolled.
        float scrollableHeight = sr.content.rect.height - sr.viewport.rect.height;

        // If there's no scroll room (Ex: Content is smaller than viewport).
        if (scrollableHeight <= 0)
            return 1f;

        // Get the anchored position of the section, clamp it to avoid invalid scroll values and normalize it.
        // Ex: 200 => 200 / 1000 => 0.2 => scrollY = 0.2.
        float normalized = Mathf.Clamp01(Mathf.Abs(targetRT.anchoredPosition.y) / scrollableHeight);

        // Invert the result because the normalized vertical scroll is 1 at the top, while the section's offset grows downwards (Ex: 0.2 => scroll = 0.8).
        return 1f - normalized;
    }

    private IEnumerator ResetButtonScrollState()
    {
        yield return null;
        isButtonScrolling = false;
    }
}
