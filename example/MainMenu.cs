// The MainMenu scene, built in code as its scene file would hold it: the managers, the transition canvas, and a
// 1920x1080 canvas with the menu pages (home, settings, exit), their indicator and the team panel
// (example/MainMenuTeam.cs).
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The shared colour of the menu's text buttons.
    /// </summary>
    static readonly Color menuButtonColor = new Color(0.2f, 0.2f, 0.25f);

    public static void MainMenu()
    {
        GameManager gm = PrototypeGameManager();
        // The card swap controller goes on the GameManager's own object and is also assigned to
        // it.
        gm.cardSwap = gm.gameObject.AddComponent<CardSwapController>();
        var uiManager = Node("UIManager").AddComponent<UIManager>();
        var loader = Node("SceneLoader").AddComponent<SceneLoader>();
        // TeamDataHolder is created here with nothing set on it.
        Node("TeamDataHolder").AddComponent<TeamDataHolder>();
        Node("EventSystem").AddComponent<EventSystem>();

        Audio(Resources.Load<AudioClip>("Audio/MainMenuTheme"));

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        var safe = Stretch(Node("SafeArea", canvas.transform));
        // SafeArea sits on a full-screen node that holds the pages, the indicator and the team
        // panel.
        safe.gameObject.AddComponent<SafeArea>();

        // The pages: a horizontal ScrollRect of three screens, swiped by PageSwiper.
        var pagesRT = Stretch(Node("Pages", safe));
        pagesRT.gameObject.AddComponent<Image>().color = new Color(0.1f, 0.3f, 0.15f);
        var pagesSR = pagesRT.gameObject.AddComponent<ScrollRect>();
        // Only horizontal scrolling is allowed, and Clamped stops the content at the first and
        // last page with no overscroll.
        pagesSR.vertical = false;
        pagesSR.movementType = ScrollRect.MovementType.Clamped;
        pagesSR.viewport = Stretch(Node("PagesViewport", pagesRT));
        var content = (RectTransform)Node("PagesContent", pagesSR.viewport).transform;
        // The content is pinned to the viewport's left edge with its pivot there. That makes x = 0
        // the start of page one and gives a width of 3 × 1920 = 5760.
        content.anchorMin = Vector2.zero; content.anchorMax = new Vector2(0f, 1f); content.pivot = new Vector2(0f, 0.5f);
        content.sizeDelta = new Vector2(3 * 1920, 0f);
        pagesSR.content = content;
        RectTransform[] pages = new RectTransform[3];
        string[] pageNames = { "HomePage", "SettingsPage", "ExitPage" };
        for (int i = 0; i < 3; i++)
        {
            pages[i] = (RectTransform)Node(pageNames[i], content).transform;
            pages[i].anchorMin = Vector2.zero; pages[i].anchorMax = new Vector2(0f, 1f); pages[i].pivot = new Vector2(0f, 0.5f);
            pages[i].sizeDelta = new Vector2(1920, 0f);
            // The pages sit at x = 0, 1920 and 3840. Their green channel rises 0.3, 0.4, 0.5 so
            // each page looks different.
            pages[i].anchoredPosition = new Vector2(i * 1920, 0f);
            pages[i].gameObject.AddComponent<Image>().color = new Color(0.1f, 0.3f + 0.1f * i, 0.15f);
        }

        // Home: the team's sprites, the team button and Play.
        var display = UI<MenuTeamDisplay>("TeamDisplay", pages[0], new Vector2(0f, 120f), new Vector2(1200f, 300f));
        var teamImages = new Image[5];
        // The five team images are spaced 240 apart, from x = -480 to 480.
        for (int i = 0; i < 5; i++) teamImages[i] = UIImage("TeamDisplay" + (i + 1), display.transform, new Vector2(-480f + 240f * i, 0f), new Vector2(200f, 280f), Color.white);
        Host.Set(display, "playerImages", teamImages);
        Button teamButton = UIButton("TeamButton", pages[0], new Vector2(-250f, -250f), new Vector2(400f, 140f), "Equipo", menuButtonColor);
        Button playButton = UIButton("PlayButton", pages[0], new Vector2(250f, -250f), new Vector2(400f, 140f), "Jugar", menuButtonColor);

        // Settings: the BGM and SFX volumes (0-100) into the mixer.
        var settings = pages[1].gameObject.AddComponent<Settings>();
        Host.Set(settings, "mainMixer", new AudioMixer { name = "MainMixer" });
        Host.Set(settings, "bgmSld", MenuSlider("BGMSlider", pages[1], new Vector2(0f, 150f), "Música"));
        Host.Set(settings, "sfxSld", MenuSlider("SFXSlider", pages[1], new Vector2(0f, -150f), "Efectos"));

        // The exit page's only control calls the SceneLoader's ExitGame.
        UIButton("ExitButton", pages[2], Vector2.zero, new Vector2(400f, 140f), "Salir", menuButtonColor).onClick.AddListener(loader.ExitGame);

        // The page indicator: a dot per page and the indicator that slides between them.
        var indicatorBar = UI<RectTransform>("PageIndicator", safe, new Vector2(0f, -480f), new Vector2(300f, 60f));
        var dots = new RectTransform[3];
        // The dots sit at x = -80, 0 and 80. The indicator starts on the first dot, and PageSwiper
        // moves it between the dots over 0.3 time units.
        for (int i = 0; i < 3; i++) dots[i] = UIImage("Dot" + (i + 1), indicatorBar, new Vector2(-80f + 80f * i, 0f), new Vector2(30f, 30f), Color.gray, Resources.Load<Sprite>("page-dot")).rectTransform;
        var swiper = pagesRT.gameObject.AddComponent<PageSwiper>();
        Host.Set(swiper, "indicatorRT", UIImage("Indicator", indicatorBar, dots[0].anchoredPosition, new Vector2(40f, 40f), Color.white, Resources.Load<Sprite>("page-indicator")).rectTransform);
        Host.Set(swiper, "dotRTsArray", dots);
        // maxPage matches the three pages built above.
        Host.Set(swiper, "maxPage", 3);
        Host.Set(swiper, "tweenTime", 0.3f);

        TeamPanel teamPanel = MenuTeamPanel(safe, uiManager, display);

        var mainMenu = canvas.AddComponent<UIMainMenu>();
        mainMenu.teamPanel = teamPanel;
        // UIMainMenu gets the team panel's first child as teamPanelGO, alongside the panel
        // component itself.
        Host.Set(mainMenu, "teamPanelGO", teamPanel.transform.GetChild(0).gameObject);
        Host.Set(mainMenu, "teamButton", teamButton);
        Host.Set(mainMenu, "playButton", playButton);

        // The transition: its own canvas over the menu, kept between scenes, covering the screen at start.
        var tCanvas = new GameObject("TransitionCanvas", typeof(RectTransform), typeof(Canvas));
        // A sorting order of 100 draws this canvas over the menu canvas, which keeps the default
        // of 0.
        tCanvas.GetComponent<Canvas>().sortingOrder = 100;
        var container = Stretch(Node("Container", tCanvas.transform));
        var cover = container.gameObject.AddComponent<Image>();
        cover.color = Color.black;
        // The pattern is white at 20% alpha over the black cover, with its own material.
        Image pattern = UIImage("Pattern", container, Vector2.zero, new Vector2(1920f, 1080f), new Color(1f, 1f, 1f, 0.2f));
        pattern.material = new Material { name = "PatternMaterial" };
        Image icon = UIImage("Icon", container, new Vector2(0f, 60f), new Vector2(200f, 200f), Color.white);
        // The icon and pattern ignore raycasts, while the cover stays a raycast target and so
        // blocks menu input while it is shown.
        icon.raycastTarget = pattern.raycastTarget = false;
        var transition = tCanvas.AddComponent<SceneTransitionManager>();
        Host.Set(transition, "Container", container.gameObject);
        Host.Set(transition, "Icon", icon);
        Host.Set(transition, "Pattern", pattern);
        // The fade acts on the cover, pattern and icon images and on the one loading text, at a
        // fade rate of 1.
        Host.Set(transition, "Images", new[] { cover, pattern, icon });
        Host.Set(transition, "Text", new[] { UIText("LoadingText", container, new Vector2(0f, -150f), new Vector2(600f, 80f), "Cargando...") });
        Host.Set(transition, "fadeRate", 1f);
    }

    // A volume slider of the settings page, with its label.
    static Slider MenuSlider(string name, Transform parent, Vector2 pos, string label)
    {
        // The label sits 650 left of the slider's centre at the same height.
        UIText(name + "Label", parent, pos + new Vector2(-650f, 0f), new Vector2(300f, 80f), label);
        Image track = UIImage(name, parent, pos, new Vector2(800f, 60f), Color.gray);
        var slider = track.gameObject.AddComponent<Slider>();
        // The track image is the slider's only graphic, with no fill or handle rects. With
        // maxValue 100 and the default minimum of 0, the range is 0 to 100.
        slider.targetGraphic = track;
        slider.maxValue = 100f;
        return slider;
    }
}
