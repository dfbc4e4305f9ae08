// The Game scene (the match), built in code as its scene file would hold it: MatchManager with both teams of
// SoccerPlayers, goals tagged "Goal", the ball, cameras, HUD, touch controls with PlayerInput, abilities, the
// ability banner, the charge meter, the start panel (lineups and test cards) and the game-over panel.
using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.UI;

public static partial class Scenes
{
    // GameManager's test teams: Team 1 by default, Team 2 always.
    static readonly int[] GameTeam1Ids = { 1, 4, 7, 8, 12 }, GameTeam2Ids = { 2, 5, 9, 10, 13 };

    /// <summary>
    /// Player ids are looked up in the card database with First, so any id in GameTeam1Ids or
    /// GameTeam2Ids that has no card throws InvalidOperationException.
    /// </summary>
    public static void Game()
    {
        // One list of characters feeds the players' cards here and the start panel's random test
        // cards further down.
        PlayerCharacter[] cards = Resources.Load<PlayerCardDatabase>("PlayerCardDatabase").characters;
        var mm = new GameObject("MatchManager").AddComponent<MatchManager>();

        // ---- field, goals, ball
        Host.Set(mm, "tiempoCancha", new GameObject("Field").AddComponent<TiempoCancha>());
        // The goals stand at x = -20 and x = 20 on z = 0, with their triggers behind the line (see
        // GameGoal).
        Transform goal1 = GameGoal("Team1Goal", -20f), goal2 = GameGoal("Team2Goal", 20f);
        // the goal lines are x = -20 and 20 (the goals' positions): walls beyond them beside each goal mouth (|z| < 3.5),
        // which are the goals' sides too; WallLeft and WallRight are the goals' backs
        foreach (var (n, p, s) in new[] { ("WallTop", new Vector3(0, 1, 12.5f), new Vector3(48, 4, 1)), ("WallBottom", new Vector3(0, 1, -12.5f), new Vector3(48, 4, 1)),
                                         ("WallLeft", new Vector3(-23.5f, 1, 0), new Vector3(1, 4, 26)), ("WallRight", new Vector3(23.5f, 1, 0), new Vector3(1, 4, 26)),
                                         ("EndLeftTop", new Vector3(-22, 1, 8.25f), new Vector3(4, 4, 9.5f)), ("EndLeftBottom", new Vector3(-22, 1, -8.25f), new Vector3(4, 4, 9.5f)),
                                         ("EndRightTop", new Vector3(22, 1, 8.25f), new Vector3(4, 4, 9.5f)), ("EndRightBottom", new Vector3(22, 1, -8.25f), new Vector3(4, 4, 9.5f)) })
        {
            // All eight walls go on the Stadium layer with solid box colliders.
            var w = new GameObject(n) { layer = LayerMask.NameToLayer("Stadium") };
            w.transform.position = p;
            w.AddComponent<BoxCollider>().size = s;
        }
        var ballGo = new GameObject("Ball") { layer = LayerMask.NameToLayer("Ball") };
        ballGo.transform.position = new Vector3(0, 0.35f, 0);
        // Gravity is off, so the ball stays at its height of 0.35 unless something moves it.
        ballGo.AddComponent<Rigidbody>().useGravity = false;
        var bc = ballGo.AddComponent<SphereCollider>(); bc.radius = 0.35f; bc.isTrigger = true; // the touch that picks it up
        ballGo.AddComponent<SphereCollider>().radius = 0.35f; // solid: the walls stop it (TestBall.OnCollisionEnter bounces)
        ballGo.AddComponent<TrailRenderer>();
        var ball = ballGo.AddComponent<TestBall>();
        Host.Set(ball, "sprite", GameSprite("BallSprite", ballGo.transform, "ball"));
        // The marker gets no parent, so it sits at the scene root and does not move with the
        // ball's transform.
        Host.Set(ball, "FieldMarker", GameSprite("BallMarker", null, "ball-shadow").transform);
        Host.Set(ball, "particleSystem", Node("PowerParticles", ballGo.transform).AddComponent<ParticleSystem>());
        Host.Set(ball, "normalColor", new Gradient());
        Host.Set(ball, "powerColor", new Gradient());
        ball.bounceSFX = Resources.Load<AudioClip>("bounce");
        var goalPoint = new GameObject("GoalCameraPoint");
        // The goal camera point is placed on Team 1's goal.
        goalPoint.transform.position = goal1.position;

        // ---- players: Team 1 from TeamDataHolder (MatchManager.LoadTeam) or the defaults
        SoccerPlayer Player(string name, bool team1, int id, float x)
        {
            // Each player goes on the Players layer, one unit above the ground.
            var go = new GameObject(name) { layer = LayerMask.NameToLayer("Players") };
            go.transform.position = new Vector3(x, 1f, 0);
            var sp = go.AddComponent<SoccerPlayer>();
            // These calls expect a Rigidbody and a SpriteRenderer to exist once SoccerPlayer is
            // added, since nothing else here adds them. The root renderer is switched off because
            // the child sprite, driven by SoccerPlayerAnimController and CustomAnimator, draws the
            // player.
            go.GetComponent<Rigidbody>().useGravity = false;
            go.GetComponent<SpriteRenderer>().enabled = false;
            var sprite = GameSprite(name + " Sprite", go.transform, null);
            Host.Set(sprite.gameObject.AddComponent<SoccerPlayerAnimController>(), "player", sp);
            sprite.gameObject.AddComponent<CustomAnimator>();
            sp.sr = sprite;
            sp.isTeam1 = team1;
            sp.character = cards.First(c => c.id == id);
            sp.particula = Node(name + " RunParticles", go.transform).AddComponent<ParticleSystem>();
            return sp;
        }
        // Names run Team1_1 to Team1_5 in the order of the id array. Every player of a team starts
        // at the same point: x = -5 for Team 1 and x = 5 for Team 2, both on z = 0.
        mm.Team1 = GameTeam1Ids.Select((id, i) => Player("Team1_" + (i + 1), true, id, -5f)).ToArray();
        mm.Team2 = GameTeam2Ids.Select((id, i) => Player("Team2_" + (i + 1), false, id, 5f)).ToArray();

        // ---- cameras
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(CinemachineBrain), typeof(AudioListener));
        cam.transform.position = new Vector3(0, 20, -15);
        var follow = cam.AddComponent<FollowCamera>();
        // FollowCamera tracks the ball within limits of 0.5 horizontally and vertically.
        follow.horizontalLimit = 0.5f; follow.verticalLimit = 0.5f; follow.target = ballGo.transform;
        CinemachineCamera VCam(string name, int priority)
        {
            var v = new GameObject(name).AddComponent<CinemachineCamera>();
            v.Priority = priority; v.Follow = ballGo.transform;
            return v;
        }
        // The CinemachineBrain shows the highest-priority camera, so MainVCam (1) is live at start
        // and WinVCam and GoalVCam (0) wait. All three follow the ball.
        CinemachineCamera mainCam = VCam("MainVCam", 1), winCam = VCam("WinVCam", 0), goalCam = VCam("GoalVCam", 0);
        // Only the main virtual camera gets a CinemachineFollow, and Habilidades_Manager receives
        // it below.
        var camFollow = mainCam.gameObject.AddComponent<CinemachineFollow>();
        Host.Set(mm, "camera", mainCam);
        Host.Set(mm, "WinCamera", winCam);

        // ---- audio (the menu's AudioManager is kept instead when the match comes from the menu)
        Audio(null);
        mm.matchBGM = Resources.Load<AudioClip>("match-bgm");
        mm.kickSFX = Resources.Load<AudioClip>("kick");
        mm.goalSFX = Resources.Load<AudioClip>("goal");
        mm.startWhistleSFX = Resources.Load<AudioClip>("start-whistle");
        mm.whistleSFX = Resources.Load<AudioClip>("whistle");
        mm.countDownSFX = Resources.Load<AudioClip>("countdown");

        // ---- HUD
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
        var hud = Stretch(Node("HUD", canvas));
        // The two scores sit 120 either side of centre near the top, and the clock sits below them
        // starting at "01:00".
        mm.Team1PointsText = UIText("Team1Score", hud, new Vector2(-120, 480), new Vector2(200, 60), "0");
        mm.Team2PointsText = UIText("Team2Score", hud, new Vector2(120, 480), new Vector2(200, 60), "0");
        mm.matchTimeText = UIText("MatchTime", hud, new Vector2(0, 420), new Vector2(200, 60), "01:00");
        // This icon order is shared by both CharInfo elements and matches the dl, mc, df, pt order
        // of the card icons further down.
        Sprite[] posIcons = { GameSpr("icon-dl"), GameSpr("icon-mc"), GameSpr("icon-df"), GameSpr("icon-pt") };
        CharInfoUIElement CharInfo(string name, float x)
        {
            var ci = UI<CharInfoUIElement>(name, hud, new Vector2(x, 440), new Vector2(360, 160));
            Host.Set(ci, "charName", GameText(name + "Name", ci.transform, new Vector2(60, 0), ""));
            Host.Set(ci, "charImage", UIImage(name + "Image", ci.transform, new Vector2(-120, 0), new Vector2(100, 100), Color.white));
            Host.Set(ci, "charIcon", UIImage(name + "Icon", ci.transform, new Vector2(-160, 50), new Vector2(40, 40), Color.white));
            Host.Set(ci, "charIcons", posIcons);
            return ci;
        }
        // The two character panels mirror each other at x = -720 and 720.
        Host.Set(mm, "charInfo", CharInfo("CharInfo1", -720));
        Host.Set(mm, "charInfo2", CharInfo("CharInfo2", 720));

        // ability banner
        var banner = UI<CanvasGroup>("AbilityBanner", canvas, new Vector2(0, 250), new Vector2(700, 160));
        // The ability banner's animator drives the banner's own RectTransform and CanvasGroup,
        // plus an image and two texts.
        var mah = banner.gameObject.AddComponent<Manager_Animacion_Habilidades>();
        Host.Set(mah, "panel", (RectTransform)banner.transform);
        Host.Set(mah, "canvasGroup", banner);
        Host.Set(mah, "imagenHabilidad", UIImage("AbilityImage", banner.transform, new Vector2(-260, 0), new Vector2(140, 140), Color.white));
        Host.Set(mah, "nombreJugador", GameText("AbilityPlayerName", banner.transform, new Vector2(60, 40), ""));
        Host.Set(mah, "nombreHabilidad", GameText("AbilityName", banner.transform, new Vector2(60, -40), ""));
        mm.managerAnimacionHabilidades = mah;

        // the 3-2-1 messages
        var msgCanvas = UI<Canvas>("MsgCanvas", canvas, Vector2.zero, new Vector2(400, 200));
        Host.Set(mm, "msgCanvas", msgCanvas);
        // SuddenMsg is built as a prefab and not placed in the canvas. Its Text ignores raycasts
        // so the messages never block touches.
        var msg = Host.MakePrefab(new GameObject("SuddenMsg", typeof(RectTransform)));
        msg.AddComponent<Text>().raycastTarget = false;
        Host.Set(mm, "suddenMsg", msg.AddComponent<SuddenMsg>());

        // ---- touch controls: shown from the kick-off (MatchManager.StartMatch)
        var inGame = Node("InGameUI", canvas);
        Stretch(inGame);
        // While inactive, the joystick and action buttons get no pointer events, so nothing can be
        // steered before kick-off.
        inGame.SetActive(false);
        Host.Set(mm, "inGameUI", inGame);
        // The joystick sits at the bottom left, centred at (-700, -300) and 300 wide.
        var stick = UIImage("Joystick", inGame.transform, new Vector2(-700, -300), new Vector2(300, 300), Color.white, GameSpr("joystick")).gameObject.AddComponent<FixedJoystick>();
        var buttons = Node("ActionButtons", inGame.transform);
        Stretch(buttons);
        mm.jostic = stick.gameObject;
        mm.buttons = buttons;
        Vector2 buttonSize = new Vector2(180, 90);
        Sprite buttonSprite = GameSpr("button");
        // The touch controls' logic and the PlayerInput live on one object outside the canvas;
        // only their buttons are UI.
        var ptbGo = new GameObject("TouchControls");
        var ptb = ptbGo.AddComponent<PlayerTouchButtons>();
        ptb.joystickPlayer = stick;
        // The four buttons form a 2x2 block at the bottom right, with Shoot and Run in the outer
        // column at x = 800 and Switch and Special inside at x = 580.
        ptb.ShootBtn = UIButton("ShootButton", buttons.transform, new Vector2(800, -350), buttonSize, "Tiro", Color.white, buttonSprite);
        ptb.SwitchBtn = UIButton("SwitchButton", buttons.transform, new Vector2(580, -420), buttonSize, "Pase", Color.white, buttonSprite);
        ptb.RunBtn = UIButton("RunButton", buttons.transform, new Vector2(800, -170), buttonSize, "Correr", Color.white, buttonSprite);
        ptb.SpecialBtn = UIButton("SpecialButton", buttons.transform, new Vector2(580, -240), buttonSize, "Habilidad", Color.white, buttonSprite);
        // The special button carries the Habilidad, its Temporizador and a PlayableDirector; the
        // timer's MeterScript fills the bar under the button.
        var hab = ptb.SpecialBtn.gameObject.AddComponent<Habilidad>();
        hab.btn = ptb.SpecialBtn;
        hab.Carga = ptb.SpecialBtn.gameObject.AddComponent<Temporizador>();
        var meterImg = UIImage("SpecialMeter", ptb.SpecialBtn.transform, new Vector2(0, -70), new Vector2(180, 20), Color.white, GameSpr("meter"));
        // The meter starts empty at fill 0. Its rect (y -80 to -60) lies below the button's (y -45
        // to 45), and it ignores raycasts so it never takes the pointer.
        meterImg.type = Image.Type.Filled; meterImg.fillAmount = 0f; meterImg.raycastTarget = false;
        hab.Carga.MeterScrip = meterImg.gameObject.AddComponent<MeterScript>();
        Host.Set(hab.Carga.MeterScrip, "fillImage", meterImg);
        var specialAnim = ptb.SpecialBtn.gameObject.AddComponent<PlayableDirector>();
        var pi = ptbGo.AddComponent<PlayerInput>();
        // The keyboard mirrors the touch controls: W, A, S and D give the Move directions, and J,
        // K, L and Q raise performed on Shoot, Switch, Run and Special, which call the matching
        // PlayerTouchButtons methods.
        pi.actions.Add("Move").AddBinding(KeyCode.W, Vector2.up).AddBinding(KeyCode.S, Vector2.down).AddBinding(KeyCode.A, Vector2.left).AddBinding(KeyCode.D, Vector2.right);
        pi.actions.Add("Shoot").AddBinding(KeyCode.J).performed += ptb.Shoot;
        pi.actions.Add("Switch").AddBinding(KeyCode.K).performed += ptb.Switch;
        pi.actions.Add("Run").AddBinding(KeyCode.L).performed += ptb.Run;
        pi.actions.Add("Special").AddBinding(KeyCode.Q).performed += ptb.Special;

        // ---- abilities
        var hm = new GameObject("Habilidades_Manager").AddComponent<Habilidades_Manager>();
        // The abilities get both virtual cameras, the main camera's CinemachineFollow, the ball
        // and the goal camera point on Team 1's goal.
        hm.cinemachineCamera = mainCam; hm.cinemachineCamera2 = goalCam; hm.cinemachineFollow = camFollow;
        hm.ball = ballGo; hm.Ball_porteria = goalPoint; hm.Anim_btn_Habilidad_especial = specialAnim;
        // All four basic abilities sit on the Habilidades_Manager object itself.
        hm.StrikerBasicAbility = hm.gameObject.AddComponent<StrikerBasicAbility>();
        hm.MidfielderBasicAbility = hm.gameObject.AddComponent<MidfielderBasicAbility>();
        hm.DefenderBasicAbility = hm.gameObject.AddComponent<DefenderBasicAbility>();
        hm.GoalkeeperBasicAbility = hm.gameObject.AddComponent<GoalkeeperBasicAbility>();

        // the icon over the controlled player, with its stamina bar
        var icon = new GameObject("PlayerIcon").AddComponent<iconojugador>();
        // The icon starts 2.5 above the origin, set for Team 1. Its three markers and stamina
        // slider start hidden.
        icon.transform.position = new Vector3(0, 2.5f, 0);
        icon.isTeam1 = true;
        icon.iconoCirculo = GameSprite("IconCircle", icon.transform, "icon-circle").gameObject;
        icon.iconoTriangulo = GameSprite("IconTriangle", icon.transform, "icon-triangle").gameObject;
        icon.iconoDireccion = GameSprite("IconDirection", icon.transform, "icon-direction").gameObject;
        icon.slider = Node("StaminaBar", icon.transform).AddComponent<Slider>();
        foreach (GameObject g in new[] { icon.iconoCirculo, icon.iconoTriangulo, icon.iconoDireccion, icon.slider.gameObject }) g.SetActive(false);

        // ---- start panel: lineups, test cards and the start button
        var start = UIImage("StartPanel", canvas, Vector2.zero, Vector2.zero, Color.white, GameSpr("start-bg"));
        Stretch(start.gameObject);
        mm.panelInicio = start.gameObject;
        var ttm = start.gameObject.AddComponent<TestTeamManager>();
        TestPlayerDisplay[] Lineup(string name, float xMin)
        {
            var side = (RectTransform)Node(name, start.transform).transform;
            // The two lineups share the band from 45% to 95% of the height and take 40% of the
            // width each: Team 1 from 5% to 45%, Team 2 from 55% to 95%.
            side.anchorMin = new Vector2(xMin, 0.45f); side.anchorMax = new Vector2(xMin + 0.4f, 0.95f); side.sizeDelta = Vector2.zero;
            return Enumerable.Range(1, 5).Select(i =>
            {
                // Each display is a 90x90 image with its name text 60 below it.
                var d = UIImage(name + "_" + i, side, Vector2.zero, new Vector2(90, 90), Color.white).gameObject.AddComponent<TestPlayerDisplay>();
                Host.Set(d, "playerImage", d.GetComponent<Image>());
                Host.Set(d, "playerText", GameText(name + "_" + i + "Name", d.transform, new Vector2(0, -60), ""));
                return d;
            }).ToArray();
        }
        Host.Set(ttm, "Team1Displays", Lineup("Team1Lineup", 0.05f));
        Host.Set(ttm, "Team2Displays", Lineup("Team2Lineup", 0.55f));
        var trc = start.gameObject.AddComponent<TestRandomCards>();
        Host.Set(trc, "cardList", cards.ToList());
        // The three test cards sit at x = -450, 0 and 450 (-900 + 450 × i) near the bottom of the
        // panel.
        Host.Set(trc, "cardDisplays", Enumerable.Range(1, 3).Select(i =>
        {
            var bg = UIImage("Card" + i, start.transform, new Vector2(-900 + 450 * i, -250), new Vector2(420, 250), Color.white, GameSpr("card-bg"));
            var d = bg.gameObject.AddComponent<TestCardDisplay>();
            Host.Set(d, "bg", bg);
            Host.Set(d, "imageCard", UIImage("Card" + i + "Image", bg.transform, new Vector2(-140, 40), new Vector2(120, 140), Color.white));
            Host.Set(d, "nameText", GameText("Card" + i + "Name", bg.transform, new Vector2(60, 95), ""));
            Host.Set(d, "descriptionText", GameText("Card" + i + "Description", bg.transform, new Vector2(60, 50), ""));
            Host.Set(d, "positionText", GameText("Card" + i + "Position", bg.transform, new Vector2(60, 10), ""));
            Host.Set(d, "statsText", GameText("Card" + i + "Stats", bg.transform, new Vector2(60, -30), ""));
            Host.Set(d, "rarityText", GameText("Card" + i + "Rarity", bg.transform, new Vector2(-140, -60), ""));
            var icons = Node("Card" + i + "Icons", bg.transform);
            // Each card gets all four position icons, stacked at one spot and hidden.
            foreach (string p in new[] { "dl", "mc", "df", "pt" })
                UIImage("Card" + i + "Icon-" + p, icons.transform, new Vector2(-180, 100), new Vector2(40, 40), Color.white, GameSpr("icon-" + p)).gameObject.SetActive(false);
            Host.Set(d, "icons", icons);
            // Each card's "Agregar" button calls AgregarCartaAlEquipo on its own card display.
            UIButton("AddCard" + i, bg.transform, new Vector2(60, -95), buttonSize, "Agregar", Color.white, buttonSprite).onClick.AddListener(d.AgregarCartaAlEquipo);
            return d;
        }).ToArray());
        // The start button's listeners are added in this order: StartMatch, PlayMatchBGM, then
        // hiding the panel.
        var startBtn = UIButton("StartButton", start.transform, new Vector2(0, -470), buttonSize, "Jugar", Color.white, buttonSprite);
        startBtn.onClick.AddListener(mm.StartMatch);
        startBtn.onClick.AddListener(mm.PlayMatchBGM);
        startBtn.onClick.AddListener(() => start.gameObject.SetActive(false));

        // ---- game-over panel
        var over = UIImage("GameOverPanel", canvas, Vector2.zero, Vector2.zero, Color.white);
        Stretch(over.gameObject);
        var gou = over.gameObject.AddComponent<GameOverUI>();
        Host.Set(gou, "BG", over);
        Host.Set(gou, "VictoryBG", GameSpr("victory-bg"));
        Host.Set(gou, "DefeatBG", GameSpr("defeat-bg"));
        // The two 120-wide side borders stand at x = -900 and 900 and span the full 1080 height.
        Host.Set(gou, "extraBG", new[] { UIImage("GameOverBorderLeft", over.transform, new Vector2(-900, 0), new Vector2(120, 1080), Color.white),
                                         UIImage("GameOverBorderRight", over.transform, new Vector2(900, 0), new Vector2(120, 1080), Color.white) });
        // GameOverUI gets the Title and Points containers, not the texts inside them.
        var title = Node("Title", over.transform); GameText("TitleText", title.transform, new Vector2(0, 380), "");
        var points = Node("Points", over.transform); GameText("PointsText", points.transform, new Vector2(0, 280), "");
        Host.Set(gou, "titleText", title);
        Host.Set(gou, "pointsText", points);
        // The five end-of-match characters sit at x = -400, -200, 0, 200 and 400 (-600 + 200 × i).
        Host.Set(gou, "Team", Enumerable.Range(1, 5).Select(i =>
            UIImage("GameOverChar" + i, over.transform, new Vector2(-600 + 200 * i, 0), new Vector2(160, 160), Color.white).gameObject.AddComponent<CustomAnimator>()).ToArray());
        var rematch = UIButton("RematchButton", over.transform, new Vector2(-400, -400), buttonSize, "Revancha", Color.white, buttonSprite);
        rematch.onClick.AddListener(mm.Revancha);
        // Revancha leaves the timer stopped and the in-game UI hidden: the match restarts as the start button does it
        rematch.onClick.AddListener(() => { over.gameObject.SetActive(false); mm.StartMatch(); });
        // "Jugar de nuevo" calls CargarScena and "Menú" calls RegresarAlMenu, with no extra steps
        // as Revancha has.
        UIButton("ReplayButton", over.transform, new Vector2(0, -400), buttonSize, "Jugar de nuevo", Color.white, buttonSprite).onClick.AddListener(mm.CargarScena);
        UIButton("MenuButton", over.transform, new Vector2(400, -400), buttonSize, "Menú", Color.white, buttonSprite).onClick.AddListener(mm.RegresarAlMenu);
        // The panel is hidden at build time and handed to MatchManager as panelReinicio.
        over.gameObject.SetActive(false);
        mm.panelReinicio = over.gameObject;

        mm.ball = ball;
        mm.Team1Goal = goal1; mm.Team2Goal = goal2;
    }

    static Transform GameGoal(string name, float x)
    {
        var g = new GameObject(name) { tag = "Goal" };
        g.transform.position = new Vector3(x, 1f, 0);
        var box = g.AddComponent<BoxCollider>();
        // The trigger is pushed 1.5 outward, away from the field, by the sign of x. For x = -20
        // its centre is -21.5, so it spans x -23 to -20 and z -3.5 to 3.5, which are the goal
        // mouth and the gap between the end walls.
        box.isTrigger = true; box.center = new Vector3(Mathf.Sign(x) * 1.5f, 0, 0); box.size = new Vector3(3, 4, 7);
        return g.transform;
    }

    /// <summary>
    /// A null name gives a null sprite, which is how the players' child renderers start empty.
    /// </summary>
    static Sprite GameSpr(string name) => name == null ? null : Resources.Load<Sprite>(name);

    static SpriteRenderer GameSprite(string name, Transform parent, string sprite)
    {
        // A null parent leaves the new node at the scene root.
        var sr = Node(name, parent).AddComponent<SpriteRenderer>();
        sr.sprite = GameSpr(sprite);
        return sr;
    }

    static Text GameText(string name, Transform parent, Vector2 pos, string text)
    {
        // Every text made here is 300x60 and ignores raycasts.
        var t = UI<Text>(name, parent, pos, new Vector2(300, 60));
        t.text = text; t.raycastTarget = false;
        return t;
    }
}
