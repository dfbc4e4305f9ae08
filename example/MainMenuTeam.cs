// The MainMenu's team panel, built in code as its scene file would hold it: the pitch with five team slots and the
// formation templates, the bench by position sections, the position, tab and formation buttons, the card info
// panel, the change panel and the card and slot prefabs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The four positions in the order used for both the position buttons and the bench sections;
    /// index i is also the index into menuSectionTitles, and the loops below run over exactly four
    /// entries.
    /// </summary>
    static readonly FootballPosition[] menuSections = { FootballPosition.Goalkeeper, FootballPosition.Defender, FootballPosition.Midfielder, FootballPosition.Striker };
    /// <summary>
    /// Section titles that pair with menuSections by index, so the two arrays must keep the same
    /// length and order.
    /// </summary>
    static readonly string[] menuSectionTitles = { "Porteros", "Defensas", "Centrocampistas", "Delanteros" };
    /// <summary>
    /// Eight stat labels, read by index in the info panel's and change panel's eight-text loops;
    /// fewer entries would throw there.
    /// </summary>
    static readonly string[] menuStatNames = { "Tiro", "Velocidad", "Regate", "Pase", "Defensa", "Estamina", "Reflejos", "Alcance" };

    // The five slots of each formation on the pitch: goalkeeper on the left, forwards on the right, in the order of
    // TacticType.GetPositionsArray.
    static readonly Dictionary<TacticType, float[]> menuFormations = new Dictionary<TacticType, float[]>
    {
        [TacticType.UltraAttacking] = new float[] { -330, 0, -110, 0, 330, 230, 330, 0, 330, -230 },
        [TacticType.Attacking] = new float[] { -330, 0, -110, 0, 110, 0, 330, 115, 330, -115 },
        [TacticType.Balanced] = new float[] { -330, 0, -110, 0, 110, 115, 110, -115, 330, 0 },
        [TacticType.Defending] = new float[] { -330, 0, -110, 115, -110, -115, 110, 0, 330, 0 },
        [TacticType.UltraDefending] = new float[] { -330, 0, -110, 230, -110, 0, -110, -230, 330, 0 },
    };

    /// <summary>
    /// Builds the team panel and hands each component the objects it works with. Order matters: the
    /// team cards, position buttons and bench must exist before MenuCardChangePanel, which takes
    /// their transforms. Later children also draw above earlier ones, so the info panel, overlay
    /// and change panel come last.
    /// </summary>
    static TeamPanel MenuTeamPanel(Transform parent, UIManager uiManager, MenuTeamDisplay display)
    {
        var panelRT = Stretch(Node("TeamPanel", parent));
        var panel = panelRT.gameObject.AddComponent<TeamPanel>();
        Host.Set(panel, "cardDatabase", Resources.Load<PlayerCardDatabase>("PlayerCardDatabase"));
        panel.cardPrefab = MenuCardPrefab();

        // The window image is made with zero size and then stretched, so it fills the whole panel
        // whatever the screen size.
        Image windowImage = UIImage("TeamWindow", panelRT, Vector2.zero, Vector2.zero, new Color(0.08f, 0.1f, 0.18f));
        RectTransform window = Stretch(windowImage.gameObject);

        // Top bar: tabs, the tactic's names, close.
        var tacticInfo = UI<TacticInfo>("TacticInfo", window, new Vector2(0f, 450f), new Vector2(500f, 140f));
        // The two names sit 30 above and 30 below the centre of the 140-high TacticInfo box.
        Host.Set(tacticInfo, "formationNameText", UIText("FormationName", tacticInfo.transform, new Vector2(0f, 30f), new Vector2(500f, 60f)));
        Host.Set(tacticInfo, "styleNameText", UIText("StyleName", tacticInfo.transform, new Vector2(0f, -30f), new Vector2(500f, 50f)));
        Button close = UIButton("CloseTeamButton", window, new Vector2(860f, 450f), new Vector2(120f, 100f), "X", menuButtonColor);
        // Closes the stretched window object, not panelRT, which stays active.
        close.onClick.AddListener(() => uiManager.ClosePanel(window.gameObject));
        // Added after the close listener, so the menu display refreshes once the window has been
        // closed.
        close.onClick.AddListener(display.UpdateDisplay);

        // The pitch: five team slots in the formation's places.
        RectTransform teamArea = Stretch(Node("TeamArea", window));
        // The pitch takes the left half of the window, centred at x = -480.
        var teamCards = UIImage("TeamCards", teamArea, new Vector2(-480f, -80f), new Vector2(840f, 800f), new Color(0.15f, 0.45f, 0.2f)).gameObject.AddComponent<TeamCards>();
        teamCards.slotsArray = new CardSlot[5];
        // Slots start in the Balanced places, read as (x, y) pairs; for example slot 3 (i = 2)
        // takes balanced[4] and balanced[5], which is (110, 115).
        float[] balanced = menuFormations[TacticType.Balanced];
        for (int i = 0; i < 5; i++)
        {
            teamCards.slotsArray[i] = MenuSlot("TeamSlot" + (i + 1), teamCards.transform);
            ((RectTransform)teamCards.slotsArray[i].transform).anchoredPosition = new Vector2(balanced[2 * i], balanced[2 * i + 1]);
        }
        panel.teamCards = teamCards;

        var formation = Node("TeamFormation", window).AddComponent<TeamFormation>();
        // The templates sit under an inactive holder: they only carry target positions and colours
        // for TeamFormation.
        GameObject templatesGO = Node("FormationTemplates", formation.transform);
        templatesGO.SetActive(false);
        var templates = new List<FormationTemplate>();
        foreach (var f in menuFormations)
        {
            // f.Key prints as the enum name, giving objects such as "BalancedTemplate".
            var template = Node(f.Key + "Template", templatesGO.transform).AddComponent<FormationTemplate>();
            template.tacticType = f.Key;
            template.slotTemplatesArray = new CardSlotTemplate[5];
            // Slot i's colour comes from positions[i], so GetPositionsArray must return at least
            // five entries in the same order as the coordinate pairs.
            FootballPosition[] positions = f.Key.GetPositionsArray();
            for (int i = 0; i < 5; i++)
            {
                // The parent's transform is a RectTransform, so Node makes one here and the cast
                // holds. For UltraAttacking, slot 2 lands at (-110, 0).
                var rt = (RectTransform)Node(f.Key + "Slot" + (i + 1), template.transform).transform;
                rt.anchoredPosition = new Vector2(f.Value[2 * i], f.Value[2 * i + 1]);
                template.slotTemplatesArray[i] = new CardSlotTemplate { slotTemplateRT = rt, positionColor = positions[i].GetColor() };
            }
            templates.Add(template);
        }
        Host.Set(formation, "formationTemplatesArray", templates.ToArray());
        Host.Set(formation, "tacticInfo", tacticInfo);
        Host.Set(formation, "moveSlotsDuration", 0.3f);
        panel.teamFormation = formation;

        // Players tab: the position buttons and the bench, a scroll view of a section per position.
        RectTransform playersTab = Stretch(Node("PlayersTab", window));
        // A 120 by 480 column in the middle of the window, between the pitch and the bench.
        var positionButtons = UI<PositionButtons>("PositionButtons", playersTab, new Vector2(0f, -80f), new Vector2(120f, 480f));
        var positionEntries = new PositionButtons.PositionButton[4];
        for (int i = 0; i < 4; i++)
        {
            // The upper-cased key names the button object and is also its label.
            string key = menuSections[i].GetKey().ToUpper();
            // Rows sit at y = 180, 60, -60 and -180, from goalkeeper at the top down to striker.
            positionEntries[i] = new PositionButtons.PositionButton { position = menuSections[i],
                positionButton = UIButton(key + "Button", positionButtons.transform, new Vector2(0f, 180f - 120f * i), new Vector2(100f, 100f), key, menuButtonColor) };
        }
        Host.Set(positionButtons, "positionButtonsArray", positionEntries);

        var benchImage = UIImage("BenchCards", playersTab, new Vector2(480f, -80f), new Vector2(800f, 800f), new Color(0.12f, 0.14f, 0.24f));
        var bench = benchImage.gameObject.AddComponent<BenchCards>();
        // The ScrollRect is fetched, not added, so it must already be on the object once
        // BenchCards is added.
        var benchSR = bench.GetComponent<ScrollRect>();
        benchSR.horizontal = false;
        benchSR.movementType = ScrollRect.MovementType.Clamped;
        benchSR.viewport = Stretch(Node("BenchViewport", bench.transform));
        // The viewport is a RectTransform, so Node gives the content one too and the cast is
        // valid.
        var benchContent = (RectTransform)Node("BenchContent", benchSR.viewport).transform;
        // Anchored across the top edge with its pivot on top, so as the content grows it extends
        // downward from the viewport's top.
        benchContent.anchorMin = new Vector2(0f, 1f); benchContent.anchorMax = Vector2.one; benchContent.pivot = new Vector2(0.5f, 1f);
        // Width matches the viewport, and the height starts at zero until the ContentSizeFitter
        // sets it.
        benchContent.sizeDelta = Vector2.zero;
        benchContent.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 30f;
        // The height follows the stacked sections, which gives the ScrollRect its scroll range.
        benchContent.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        benchSR.content = benchContent;
        var sections = new PositionSection[4];
        for (int i = 0; i < 4; i++)
        {
            var section = Node(menuSections[i] + "Section", benchContent).AddComponent<PositionSection>();
            // Like the ScrollRect above, the ContentSizeFitter is fetched and must already be
            // present after PositionSection is added.
            section.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            section.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 10f;
            ((RectTransform)section.transform).sizeDelta = new Vector2(800f, 0f);
            ((RectTransform)section.transform).pivot = new Vector2(0.5f, 1f);
            section.position = menuSections[i];
            section.slotsList = new List<CardSlot>();
            // The vertical layout stacks children in sibling order: the title first, then the slot
            // grid, then the "Sin jugadores" text.
            UIText(menuSections[i] + "Title", section.transform, Vector2.zero, new Vector2(800f, 50f), menuSectionTitles[i]);
            section.slotsRT = (RectTransform)Node(menuSections[i] + "Slots", section.transform).transform;
            section.slotsRT.sizeDelta = new Vector2(800f, 0f);
            var grid = section.slotsRT.gameObject.AddComponent<GridLayoutGroup>();
            // Cells match the 140 by 200 slot size. In 800 width, five fit per row (5 × 140 + 4 ×
            // 20 = 780); a sixth would need 940.
            grid.cellSize = new Vector2(140f, 200f);
            grid.spacing = new Vector2(20f, 20f);
            section.slotsRT.gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            var noPlayers = UIText(menuSections[i] + "NoPlayers", section.transform, Vector2.zero, new Vector2(800f, 60f), "Sin jugadores");
            // Starts hidden.
            noPlayers.gameObject.SetActive(false);
            Host.Set(section, "noPlayersGO", noPlayers.gameObject);
            sections[i] = section;
        }
        Host.Set(bench, "sectionsArray", sections);
        Host.Set(bench, "positionButtons", positionButtons);
        // The bench slot is built with no parent and turned into a prefab for BenchCards to
        // instantiate.
        Host.Set(bench, "slotPrefab", Host.MakePrefab(MenuSlot("BenchSlot", null).gameObject));
        Host.Set(bench, "fadeInDuration", 0.3f);
        panel.benchCards = bench;

        // Formations tab: a button per tactic.
        RectTransform formationsTab = Stretch(Node("FormationsTab", window));
        var formationButtons = formationsTab.gameObject.AddComponent<FormationButtons>();
        var formationEntries = new List<FormationButtons.FormationButton>();
        // Count is read before each Add, so the buttons fall at y = 270, 120, -30, -180 and -330,
        // one per tactic in the dictionary.
        foreach (TacticType t in menuFormations.Keys)
            formationEntries.Add(new FormationButtons.FormationButton { tacticType = t,
                formationButton = UIButton(t + "Button", formationsTab, new Vector2(480f, 270f - 150f * formationEntries.Count), new Vector2(500f, 120f), t.GetFormationName() + " " + t.GetStyleName(), menuButtonColor) });
        Host.Set(formationButtons, "formationButtonsArray", formationEntries.ToArray());

        var tabs = Node("Tabs", window).AddComponent<TabSelector>();
        Host.Set(tabs, "playersTabGO", playersTab.gameObject);
        Host.Set(tabs, "formationsTabGO", formationsTab.gameObject);
        // Both tab buttons sit along the top-left of the window at y = 450, 280 apart.
        Host.Set(tabs, "playersButton", UIButton("PlayersTabButton", window, new Vector2(-760f, 450f), new Vector2(260f, 100f), "Jugadores", menuButtonColor));
        Host.Set(tabs, "formationsButton", UIButton("FormationsTabButton", window, new Vector2(-480f, 450f), new Vector2(260f, 100f), "Formaciones", menuButtonColor));

        panel.cardInfoPanel = MenuCardInfoPanel(window);
        // Made after the info panel and before the change panel, so it draws over the former and
        // under the latter; black at 60% opacity, hidden until needed.
        GameObject overlay = Stretch(UIImage("FocusOverlay", window, Vector2.zero, Vector2.zero, new Color(0f, 0f, 0f, 0.6f)).gameObject).gameObject;
        overlay.SetActive(false);
        // The change panel also receives the current parents of these pieces: teamArea for the
        // team cards, and playersTab for both the position buttons and the bench.
        panel.cardChangePanel = MenuCardChangePanel(window, overlay, teamCards.transform, teamArea, positionButtons.transform, bench.transform, playersTab);
        return panel;
    }

    static CardSlot MenuSlot(string name, Transform parent)
    {
        // The slot's RectTransform is made directly rather than through Node, because the parent
        // may be null and Node would then give a plain Transform.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(140f, 200f);
        Image border = go.AddComponent<Image>();
        // A white border at 30% opacity, using the "slot-border" sprite from Resources.
        border.color = new Color(1f, 1f, 1f, 0.3f);
        border.sprite = Resources.Load<Sprite>("slot-border");
        var slot = go.AddComponent<CardSlot>();
        // The holder fills the slot; go's transform is a RectTransform, so Node gives one and
        // Stretch's cast holds.
        slot.slotRT = Stretch(Node("CardHolder", go.transform));
        Host.Set(slot, "borderImage", border);
        return slot;
    }

    static GameObject MenuCardPrefab()
    {
        var go = new GameObject("PlayerCard", typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(140f, 200f);
        // This root image is the card's rarity background.
        Image bg = go.AddComponent<Image>();
        var card = go.AddComponent<PlayerCard>();
        card.rt = rt;
        Host.Set(card, "rarityBGImage", bg);
        Host.Set(card, "portraitImage", UIImage("Portrait", rt, new Vector2(0f, 15f), new Vector2(120f, 110f), Color.white));
        // The average and position sit in the top corners (x = ±40, y = 80), and the level and
        // copies in the bottom corners (y = -85).
        Host.Set(card, "averageText", UIText("Average", rt, new Vector2(-40f, 80f), new Vector2(50f, 36f)));
        Host.Set(card, "positionText", UIText("Position", rt, new Vector2(40f, 80f), new Vector2(50f, 36f)));
        Host.Set(card, "nameText", UIText("Name", rt, new Vector2(0f, -58f), new Vector2(130f, 30f)));
        Host.Set(card, "levelText", UIText("Level", rt, new Vector2(-40f, -85f), new Vector2(50f, 26f)));
        Host.Set(card, "copiesText", UIText("Copies", rt, new Vector2(40f, -85f), new Vector2(60f, 26f)));
        // A fully transparent image stretched over the whole card, given to the card as its drag
        // range.
        card.dragRangeRT = Stretch(UIImage("DragRange", rt, Vector2.zero, Vector2.zero, new Color(0f, 0f, 0f, 0f)).gameObject);
        Host.Set(card, "dragSmoothSpeed", 15f);
        Host.Set(card, "gestureThreshold", 15f);
        Host.Set(card, "verticalDominanceRatio", 1.5f);
        return Host.MakePrefab(go);
    }

    static CardInfoPanel MenuCardInfoPanel(Transform window)
    {
        // A near-opaque panel that covers the whole window.
        var root = Stretch(UIImage("CardInfoPanel", window, Vector2.zero, Vector2.zero, new Color(0.05f, 0.05f, 0.1f, 0.95f)).gameObject);
        var info = root.gameObject.AddComponent<CardInfoPanel>();
        Image rarity = UIImage("InfoRarityBG", root, new Vector2(-560f, -20f), new Vector2(440f, 640f), Color.white);
        Host.Set(info, "rarityBGImage", rarity);
        // At 400 by 600 inside the 440 by 640 background, the character leaves a 20-unit margin on
        // each side.
        Host.Set(info, "characterImage", UIImage("InfoCharacter", rarity.transform, Vector2.zero, new Vector2(400f, 600f), Color.white));
        // Each pair is the CardInfoPanel field name and the object name.
        var texts = new[] { ("nameText", "InfoName"), ("positionText", "InfoPosition"), ("averageText", "InfoAverage"), ("levelText", "InfoLevel"),
            ("copiesText", "InfoCopies"), ("rarityText", "InfoRarity"), ("abilityText", "InfoAbility"), ("preferredFootText", "InfoPreferredFoot"), ("heightText", "InfoHeight") };
        for (int i = 0; i < texts.Length; i++)
            Host.Set(info, texts[i].Item1, UIText(texts[i].Item2, root, new Vector2(-120f + 260f * (i % 3), 380f - 70f * (i / 3)), new Vector2(250f, 60f)));
        var stats = new TMPro.TextMeshProUGUI[8];
        for (int i = 0; i < 8; i++)
        {
            // Two columns of four: i / 4 picks x = -120 or 300, and i % 4 picks y = 100, 40, -20
            // or -80. For example, i = 5 lands at (300, 40).
            Vector2 p = new Vector2(-120f + 420f * (i / 4), 100f - 60f * (i % 4));
            UIText("Info" + menuStatNames[i] + "Label", root, p, new Vector2(250f, 50f), menuStatNames[i]);
            // Each value sits 200 to the right of its label.
            stats[i] = UIText("Info" + menuStatNames[i], root, p + new Vector2(200f, 0f), new Vector2(100f, 50f));
        }
        Host.Set(info, "statTextsArray", stats);
        Host.Set(info, "descriptionText", UIText("InfoDescription", root, new Vector2(150f, -200f), new Vector2(900f, 120f)));
        UIButton("InfoCloseButton", root, new Vector2(860f, 450f), new Vector2(120f, 100f), "X", menuButtonColor).onClick.AddListener(info.ClosePanel);
        UIButton("UpgradeButton", root, new Vector2(0f, -400f), new Vector2(320f, 120f), "Mejorar", menuButtonColor).onClick.AddListener(info.UpgradeCard);
        UIButton("InfoChangeButton", root, new Vector2(400f, -400f), new Vector2(320f, 120f), "Cambiar", menuButtonColor).onClick.AddListener(info.OpenChangePanel);
        // Hidden until a card is opened.
        root.gameObject.SetActive(false);
        return info;
    }

    static CardChangePanel MenuCardChangePanel(Transform window, GameObject overlay, Transform teamCards, RectTransform teamArea,
        Transform positionButtons, Transform bench, RectTransform playersTab)
    {
        var root = Stretch(Node("CardChangePanel", window));
        var change = root.gameObject.AddComponent<CardChangePanel>();
        Host.Set(change, "focusOverlayGO", overlay);
        // Card A's summary sits on the left and card B's on the right, both on the top row.
        Host.Set(change, "infoA", MenuChangeInfo("A", root, new Vector2(-560f, 450f)));
        var infoB = MenuChangeInfo("B", root, new Vector2(160f, 450f));
        Host.Set(change, "infoB", infoB);
        // Card B's whole summary lives under its box, so hiding the box hides B until a second
        // card is picked.
        GameObject infoBGO = infoB.rarityBGImage.gameObject;
        infoBGO.SetActive(false);
        Host.Set(change, "infoBGO", infoBGO);
        Button changeButton = UIButton("ChangeButton", root, new Vector2(660f, 450f), new Vector2(240f, 110f), "Cambiar", menuButtonColor);
        changeButton.onClick.AddListener(change.ChangeCard);
        // The confirm button starts hidden.
        changeButton.gameObject.SetActive(false);
        Host.Set(change, "changeButton", changeButton);
        UIButton("CancelButton", root, new Vector2(860f, 450f), new Vector2(140f, 110f), "X", menuButtonColor).onClick.AddListener(change.CancelChangeCard);
        Host.Set(change, "teamCardsRT", teamCards);
        Host.Set(change, "positionButtonsRT", positionButtons);
        Host.Set(change, "benchCardsRT", bench);
        // Original parents are kept next to temporary holders under this panel, so each piece can
        // be moved into a holder and back.
        Host.Set(change, "tcOriginalParentRT", teamArea);
        Host.Set(change, "pbOriginalParentRT", playersTab);
        Host.Set(change, "bcOriginalParentRT", playersTab);
        Host.Set(change, "tcTemporaryParentRT", Stretch(Node("TeamCardsHolder", root)));
        Host.Set(change, "pbTemporaryParentRT", Stretch(Node("PositionButtonsHolder", root)));
        Host.Set(change, "bcTemporaryParentRT", Stretch(Node("BenchCardsHolder", root)));
        // Hidden until a change is started.
        root.gameObject.SetActive(false);
        return change;
    }

    // One card's summary in the change panel (A: the first card, B: the one to swap it with).
    static CardChangePanel.CardInfo MenuChangeInfo(string s, Transform parent, Vector2 pos)
    {
        // A 700 by 160 box; the rest of the summary is placed relative to its centre.
        Image box = UIImage("ChangeInfo" + s, parent, pos, new Vector2(700f, 160f), Color.white);
        Transform t = box.transform;
        var stats = new TMPro.TextMeshProUGUI[8];
        var statsGO = Node("Stats" + s, t);
        // Two rows of four on the box's right: x = 40 + 80 × (i % 4) and y = 30 - 60 × (i / 4).
        // For example, i = 6 lands at (200, -30).
        for (int i = 0; i < 8; i++) stats[i] = UIText(menuStatNames[i] + s, statsGO.transform, new Vector2(40f + 80f * (i % 4), 30f - 60f * (i / 4)), new Vector2(70f, 50f));
        return new CardChangePanel.CardInfo
        {
            rarityBGImage = box,
            statsGO = statsGO,
            portraitImage = UIImage("Portrait" + s, t, new Vector2(-290f, 0f), new Vector2(100f, 140f), Color.white),
            nameText = UIText("Name" + s, t, new Vector2(-130f, 40f), new Vector2(200f, 50f)),
            positionText = UIText("Position" + s, t, new Vector2(-180f, -30f), new Vector2(80f, 50f)),
            averageText = UIText("Average" + s, t, new Vector2(-90f, -30f), new Vector2(80f, 50f)),
            levelText = UIText("Level" + s, t, new Vector2(-180f, -65f), new Vector2(80f, 30f)),
            copiesText = UIText("Copies" + s, t, new Vector2(-90f, -65f), new Vector2(80f, 30f)),
            statTextsArray = stats,
        };
    }
}
