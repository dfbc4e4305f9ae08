/*
 * Runs one soccer match: Awake registers the single shared Instance, Start assigns each side's
 * roles and lays the players out on the pitch, and Update drives the clock, the countdown and the
 * end screen, then updates which team 1 player the user controls and which player on each side
 * chases a loose ball. Ball ownership is read from the ball's transform parent, so every per-frame
 * query depends on the ball being parented to the player who holds it. Other scripts call Goal,
 * StartMatch, the Get* queries and SetLastShooter. The score, the clock and the two rosters are
 * shared state that these calls read and change.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MatchManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check for an existing value, so the last MatchManager to wake is the
    /// one others reach.
    /// </summary>
    public static MatchManager Instance;

    /// <summary>
    /// Static, so both switch cooldowns are shared by every instance and keep their values across
    /// scene loads; UpdateTimers counts them down.
    /// </summary>
    public static float switchPlayer1CDTimer;
    public static float switchPlayer2CDTimer;

    public const float switchPlayerCD = 0.2f;

    public SoccerPlayer lastShooter { get; private set; }
    public bool playerCanControl = true;

    public SoccerPlayer playerControl;
    public TestBall ball;

    [SerializeField] private GameObject inGameUI;
    [Header("Reinicio")]
    public GameObject panelReinicio;
    public GameObject panelInicio;
    public GameObject jostic;
    public GameObject buttons;

    [SerializeField]
    private CinemachineCamera camera, WinCamera;
    [SerializeField] public Manager_Animacion_Habilidades managerAnimacionHabilidades;
    [SerializeField] TiempoCancha tiempoCancha;
    private bool activeTimer = false;
    /// <summary>
    /// Remaining match seconds; it only falls while activeTimer is true, and Revancha puts it back
    /// to 60.
    /// </summary>
    private float matchTime = 60f;
    public TMPro.TextMeshProUGUI matchTimeText;

    /// <summary>
    /// Highest countdown number not yet shown; CountDown lowers it as each of 3, 2, 1 is announced.
    /// </summary>
    private int countDown = 3;
    [SerializeField] SuddenMsg suddenMsg;
    [SerializeField] Canvas msgCanvas;

    [SerializeField] CharInfoUIElement charInfo;
    [SerializeField] CharInfoUIElement charInfo2;

    [Header("Team 1 Parameters")]
    public SoccerPlayer[] Team1;
    public int Team1Points;
    public TMPro.TextMeshProUGUI Team1PointsText;
    /// <summary>
    /// Per-role head counts that PrepareTeams rebuilds; the switch there reads slot 0 as the
    /// goalkeeper row and slot 3 as the striker row.
    /// </summary>
    public int[] Team1Comp;

    public Transform Team1Goal;
    /// <summary>
    /// Furthest x reached by team 1, never less than its own goal's x; recomputed every frame by
    /// CalcTeamsMaxReach.
    /// </summary>
    public float Team1MaxReach;

    /// <summary>
    /// Team 1 player nearest a loose ball, goalkeeper excluded; cleared once team 1 has the ball.
    /// </summary>
    public SoccerPlayer player1ShouldGetBall;

    [Header("Team 2 Parameters")]
    public SoccerPlayer[] Team2;
    public int Team2Points;
    public TMPro.TextMeshProUGUI Team2PointsText;
    public int[] Team2Comp;

    public Transform Team2Goal;
    public float Team2MaxReach;

    public SoccerPlayer player2ShouldGetBall;

    [Header("BGM")]
    public AudioClip matchBGM;

    [Header("SFX")]
    public AudioClip kickSFX;
    public AudioClip goalSFX;
    public AudioClip startWhistleSFX;
    public AudioClip whistleSFX;
    public AudioClip countDownSFX;

    private void Awake()
    {
        VerificarReferencias();
        Instance = this;
    }

    public void Start()
    {
        managerAnimacionHabilidades.InicializarPosicionesCanvas();
        LoadTeam();
    }

    void LoadTeam()
    {
        // Only team 1 takes its characters and roles from the holder; team 2 always falls back to
        // the Balanced layout below.
        if (TeamDataHolder.Instance != null)
        {
            PlayerCharacter[] characters = TeamDataHolder.Instance.GetTeam1();
            FootballPosition[] positions = TeamDataHolder.Instance.GetTeam1Positions();
            // Stops at the shorter of the roster and the chosen characters, so extra slots keep
            // their scene setup; positions is read at the same index and must be at least that
            // long.
            for (int i = 0; i < System.Math.Min(Team1.Length, characters.Length); i++)
            {
                Team1[i].UpdateCharacter(characters[i]);
                Team1[i].currentFBPosition = positions[i];
                Debug.Log("Team Data obtenida " + i + ": " + Team1[i].gameObject.name + " " + Team1[i].currentFBPosition);
            }
        }
        else
        {
            FootballPosition[] positions = TacticType.Balanced.GetPositionsArray();
            for (int i = 0; i < Team1.Length; i++)
            {
                Team1[i].currentFBPosition = positions[i];
                Debug.Log("Team Data no obtenida " + i + ": " + Team1[i].gameObject.name + " " + Team1[i].currentFBPosition);
            }
        }

        {
            FootballPosition[] positions = TacticType.Balanced.GetPositionsArray();
            for (int i = 0; i < Team2.Length; i++)
            {
                Team2[i].currentFBPosition = positions[i];
                Debug.Log("Team Data no obtenida " + i + ": " + Team2[i].gameObject.name + " " + Team2[i].currentFBPosition);
            }
        }

        // Must run after every currentFBPosition is set, since the layout is worked out from the
        // roles.
        PrepareTeams();

        if (TestTeamManager.Instance != null)
        {
            TestTeamManager.Instance.ActualizarUI();
        }

        if (charInfo != null)
        {
            // Shows the last member of each team, which StartMatch also takes as the default
            // controlled player.
            charInfo.SetInfo(Team1[Team1.Length - 1]);
        }

        if (charInfo2 != null)
        {
            charInfo2.SetInfo(Team2[Team2.Length - 1]);
        }
    }

    public void PrepareTeams()
    {
        Team1Comp = new int[4];
        foreach (SoccerPlayer character in Team1)
        {
            // A role with integer value v is counted in slot 3 - v; a value outside 0 to 3 would
            // throw.
            Team1Comp[Team1Comp.Length - 1 - (int)character.currentFBPosition]++;
        }

        Debug.Log(Team1Comp[0] + " " + Team1Comp[1] + " " + Team1Comp[2] + " " + Team1Comp[3]);

        // Subtracting the earlier rows' counts from i gives a player's rank within its row only
        // when the array lists the goalkeeper first, then defenders, midfielders and strikers in
        // that order.
        for (int i = 0; i < Team1.Length; i++)
        {
            Team1[i].startPosition = new Vector3(0, 0, 0);

            switch (Team1[i].currentFBPosition)
            {
                case FootballPosition.Goalkeeper:
                    // Team 1's rows sit on negative x, at -17.5, -12.5, -8.5 and -3.5 from the
                    // goal outward; team 2 below mirrors them on positive x with z negated.
                    Team1[i].startPosition.x = -17.5f;
                    Team1[i].startPosition.z = 22f * GetPositionZMult(i, Team1Comp[0]);
                    break;
                case FootballPosition.Defender:
                    Team1[i].startPosition.x = -12.5f;
                    Team1[i].startPosition.z = 22f * GetPositionZMult(i - Team1Comp[0], Team1Comp[1]);
                    break;
                case FootballPosition.Midfielder:
                    Team1[i].startPosition.x = -8.5f;
                    Team1[i].startPosition.z = 22f * GetPositionZMult(i - Team1Comp[0] - Team1Comp[1], Team1Comp[2]);
                    break;
                case FootballPosition.Striker:
                    Team1[i].startPosition.x = -3.5f;
                    Team1[i].startPosition.z = 22f * GetPositionZMult(i - Team1Comp[0] - Team1Comp[1] - Team1Comp[2], Team1Comp[3]);
                    break;
            }


            Debug.Log(i + ": " + Team1[i].gameObject.name + " " + Team1[i].currentFBPosition + " " + Team1[i].startPosition);

            // Only x and z are placed; the player's current height is kept.
            Team1[i].transform.position = new Vector3(Team1[i].startPosition.x, Team1[i].transform.position.y, Team1[i].startPosition.z);
        }

        Team2Comp = new int[4];
        foreach (SoccerPlayer character in Team2)
        {
            Team2Comp[Team2Comp.Length - 1 - (int)character.currentFBPosition]++;
        }

        for (int i = 0; i < Team2.Length; i++)
        {
            Team2[i].startPosition = new Vector3(0, 0, 0);

            switch (Team2[i].currentFBPosition)
            {
                case FootballPosition.Goalkeeper:
                    Team2[i].startPosition.x = 17.5f;
                    Team2[i].startPosition.z = -22f * GetPositionZMult(i, Team2Comp[0]);
                    break;
                case FootballPosition.Defender:
                    Team2[i].startPosition.x = 12.5f;
                    Team2[i].startPosition.z = -22f * GetPositionZMult(i - Team2Comp[0], Team2Comp[1]);
                    break;
                case FootballPosition.Midfielder:
                    Team2[i].startPosition.x = 8.5f;
                    Team2[i].startPosition.z = -22f * GetPositionZMult(i - Team2Comp[0] - Team2Comp[1], Team2Comp[2]);
                    break;
                case FootballPosition.Striker:
                    Team2[i].startPosition.x = 3.5f;
                    Team2[i].startPosition.z = -22f * GetPositionZMult(i - Team2Comp[0] - Team2Comp[1] - Team2Comp[2], Team2Comp[3]);
                    break;
            }

            Team2[i].transform.position = new Vector3(Team2[i].startPosition.x, Team2[i].transform.position.y, Team2[i].startPosition.z);
        }
    }

    /// <summary>
    /// Spreads the members of one row across z as fractions of the half-width: index 0, 1, 2...
    /// alternate below and above the centre line and move outward as they go. With 3 members
    /// stepLength is 0.25, giving 0, +0.25 and -0.25 (z 0, 5.5, -5.5 after the caller's 22). With 2
    /// members stepLength is 1/3 and the odd-count correction of half a step gives -1/6 and +1/6. A
    /// single member lands at 0.
    /// </summary>
    float GetPositionZMult(int index, int totalMembers)
    {
        // Gives -1 for even indices and +1 for odd ones.
        int sign = (int)System.Math.Pow(-1, index + 1);
        // Integer division makes each pair of indices share a distance; adding 1 when the row has
        // an even count shifts the pairing so that no one sits on the centre line.
        int step = (index + 1 + ((totalMembers + 1) % 2)) / 2;
        float stepLength = 1f / (totalMembers + 1);

        Debug.Log(string.Format("Sign:{0} Step:{1} StepLength:{2}", sign, step, stepLength));


        return sign * ((step * stepLength) - (((totalMembers + 1) % 2) * (0.5f * stepLength)));
    }

    void Update()
    {
        // Clock and end-of-match handling run before the ball and control updates in the same
        // frame.
        managerAnimacionHabilidades.Interpolacion();
        managerAnimacionHabilidades.Opacidad();
        AcaboJuego();
        CalcTeamsMaxReach();
        UpdateShouldGetBall();
        UpdatePlayerControl();
        UpdateTimers();
    }

    private void UpdateTimers()
    {
        if (switchPlayer1CDTimer > 0)
        {
            // Unscaled time keeps the cooldowns running while timeScale is 0. A timer can end
            // slightly below zero, which still counts as finished.
            switchPlayer1CDTimer -= Time.unscaledDeltaTime;
        }
        if (switchPlayer2CDTimer > 0)
        {
            switchPlayer2CDTimer -= Time.unscaledDeltaTime;
        }
    }

    private void UpdatePlayerControl()
    {
        SoccerPlayer ballOwner = GetBallOwner();

        if (playerCanControl)
        {
            // Control only moves to a team 1 player who holds the ball; when the ball is loose or
            // with team 2, the last controlled player is kept.
            if (ballOwner != null && ballOwner.isTeam1)
            {
                playerControl = ballOwner;
            }
        }
        else
        {
            playerControl = null;
        }

        if (charInfo != null && playerControl != null)
        {
            charInfo.SetInfo(playerControl);
        }

        if (ballOwner != null && charInfo2 != null && !ballOwner.isTeam1)
        {
            charInfo2.SetInfo(ballOwner);
        }
    }

    public void Goal(bool toTeam1Goal)
    {
        //Metodo de gol

        Debug.Log("GOAL!");

        // toTeam1Goal means the ball went into team 1's goal, so team 2 scores, and the other way
        // round.
        if (!toTeam1Goal)
        {
            Team1Points++;
            Team1PointsText.text = Team1Points.ToString();
        }
        else
        {
            Team2Points++;
            Team2PointsText.text = Team2Points.ToString();
        }

        foreach (SoccerPlayer player in Team1)
        {
            player.StartGoalBehavior();
        }

        foreach (SoccerPlayer player in Team2)
        {
            player.StartGoalBehavior();
        }

        if (AudioManager.Instance != null)
        {
            // The sound plays at the goal that was scored into.
            AudioManager.Instance.PlaySoundFXClip(goalSFX, toTeam1Goal ? Team1Goal.position : Team2Goal.position);
        }

        // After any goal the user gets a random team 1 striker, or a midfielder if there are no
        // strikers; with neither, control stays as it was. Random.Range on ints excludes the upper
        // bound, so every index is valid.
        List<SoccerPlayer> attackers = GetTeamStrikers(true);
        if (attackers.Count > 0)
            playerControl = attackers[UnityEngine.Random.Range(0, attackers.Count)];
        else
        {
            attackers = GetTeamMidfielders(true);

            if (attackers.Count > 0)
                playerControl = attackers[UnityEngine.Random.Range(0, attackers.Count)];
        }

        ball.ResetBall(6f);
    }

    public void StartMatch()
    {
        foreach (var player in Team1)
        {
            player.SetToInitialPosition(0);
        }
        foreach (var player in Team2)
        {
            player.SetToInitialPosition(0);
        }

        inGameUI.SetActive(true);

        // Falls back to team 1's last member only when no one was picked by a goal or by holding
        // the ball.
        if (playerCanControl && playerControl == null)
        {
            playerControl = Team1[Team1.Length - 1];
        }

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayAudioShot(startWhistleSFX);
        }

        if (tiempoCancha != null)
        {
            tiempoCancha.jugando = true;
        }

        // Starts the clock that AcaboJuego counts down.
        activeTimer = true;
    }

    public void PlayMatchBGM()
    {
        if (AudioManager.Instance != null && matchBGM != null)
        {
            AudioManager.Instance.PlayAudio(matchBGM, true);
        }
    }

    public SoccerPlayer GetBallOwner()
    {
        // The ball counts as owned only while its direct parent carries a SoccerPlayer.
        if (ball.transform.parent != null && ball.transform.parent.TryGetComponent(out SoccerPlayer foundPlayer))
        {
            return foundPlayer;
        }
        return null;
    }

    public SoccerPlayer GetClosestPlayer(Vector3 position, bool fromTeam1, List<SoccerPlayer> blackList, float range = float.MaxValue)
    {
        SoccerPlayer selectedPlayer = null;

        SoccerPlayer[] teamToTest = fromTeam1 ? Team1 : Team2;

        // The search limit starts at range, so players farther than range are never picked and
        // null comes back when all are filtered out. With <=, a tie goes to the later player in
        // the array.
        float dis = range;

        foreach (SoccerPlayer player in teamToTest)
        {
            if (blackList.Contains(player))
                continue;

            float auxDis = Vector3.Distance(player.transform.position, position);

            if (auxDis <= dis)
            {
                selectedPlayer = player;
                dis = auxDis;
            }

        }
        return selectedPlayer;
    }

    /// <summary>
    /// Picks the player whose bearing is closest to direction, up to 60 degrees either side;
    /// distance only has to be under range, so a nearer player at a wider angle loses. Both vectors
    /// have y zeroed, so the angle is measured on the ground plane.
    /// </summary>
    public SoccerPlayer GetClosestPlayerInDirection(Vector3 position, Vector3 direction, bool fromTeam1, List<SoccerPlayer> blackList, float range = float.MaxValue)
    {
        SoccerPlayer selectedPlayer = null;

        SoccerPlayer[] teamToTest = fromTeam1 ? Team1 : Team2;

        float bestAngle = 60;
        direction = direction.normalized;
        direction.y = 0;

        foreach (SoccerPlayer player in teamToTest)
        {
            if (blackList.Contains(player))
                continue;

            float auxDis = Vector3.Distance(player.transform.position, position);
            Vector3 dir = (player.transform.position - position);
            dir = dir.normalized;
            dir.y = 0;
            float auxAngle = System.Math.Abs(Vector3.Angle(dir, direction));
            if (auxAngle > 180)
            {
                auxAngle = 360 - auxAngle;
            }
            if (auxDis < range && auxAngle <= bestAngle)
            {
                selectedPlayer = player;
                bestAngle = auxAngle;
            }

        }
        return selectedPlayer;
    }

    /// <summary>
    /// Collects every team member within range (inclusive) that is not blacklisted.
    /// </summary>
    public SoccerPlayer[] GetClosePlayers(Vector3 position, bool fromTeam1, List<SoccerPlayer> blackList, float range = float.MaxValue)
    {
        List<SoccerPlayer> closePlayers = new List<SoccerPlayer>();

        SoccerPlayer[] teamToTest = fromTeam1 ? Team1 : Team2;

        foreach (SoccerPlayer player in teamToTest)
        {
            if (blackList.Contains(player))
                continue;

            float auxDis = Vector3.Distance(player.transform.position, position);

            if (auxDis <= range)
            {
                closePlayers.Add(player);
            }
        }
        closePlayers.OrderByDescending(x => Vector3.Distance(x.transform.position, position));

        return closePlayers.ToArray();
    }

    /// <summary>
    /// Team 1 attacks toward +x and team 2 toward -x, so team 1's reach is its largest player x and
    /// team 2's its smallest, each starting at its own goal's x. With Team1Goal at -20 and players
    /// at -15 and -4, Team1MaxReach is -4.
    /// </summary>
    void CalcTeamsMaxReach()
    {
        Team1MaxReach = Team1Goal.position.x;

        foreach (SoccerPlayer player in Team1)
        {

            if (player.transform.position.x > Team1MaxReach)
            {
                Team1MaxReach = player.transform.position.x;
            }
        }

        Team2MaxReach = Team2Goal.position.x;

        foreach (SoccerPlayer player in Team2)
        {

            if (player.transform.position.x < Team2MaxReach)
            {
                Team2MaxReach = player.transform.position.x;
            }
        }
    }

    /// <summary>
    /// Same reach as CalcTeamsMaxReach but leaving out one player, worked out fresh on each call
    /// rather than from the cached fields.
    /// </summary>
    public float GetMaxReachExceptPlayer(SoccerPlayer player)
    {
        bool isTeam1 = player.isTeam1;

        float curMaxPos = isTeam1 ? Team1Goal.position.x : Team2Goal.position.x;

        if (isTeam1)
        {
            foreach (SoccerPlayer plr in Team1)
            {
                if (plr.transform.position.x >= curMaxPos && plr != player)
                {
                    curMaxPos = plr.transform.position.x;
                }
            }
        }
        else
        {
            foreach (SoccerPlayer plr in Team2)
            {
                if (plr.transform.position.x <= curMaxPos && plr != player)
                {
                    curMaxPos = plr.transform.position.x;
                }
            }
        }

        return curMaxPos;
    }

    void UpdateShouldGetBall()
    {
        SoccerPlayer ballOwner = GetBallOwner();
        if (ballOwner != null)
        {

            // Once a team owns the ball its chaser is cleared; the other team's chaser keeps its
            // last value while the ball is held.
            if (player1ShouldGetBall != null && player1ShouldGetBall.isTeam1 == ballOwner.isTeam1)
            {
                player1ShouldGetBall = null;
            }

            if (player2ShouldGetBall != null && player2ShouldGetBall.isTeam1 == ballOwner.isTeam1)
            {
                player2ShouldGetBall = null;
            }
        }
        else
        {
            // While the ball is loose both chasers are picked again every frame. If a team has no
            // goalkeeper, the blacklist holds only null and no one is left out.
            player1ShouldGetBall = GetClosestPlayer(ball.transform.position, true, new List<SoccerPlayer> { GetTeamGoalKeeper(true) }, float.MaxValue);
            player2ShouldGetBall = GetClosestPlayer(ball.transform.position, false, new List<SoccerPlayer> { GetTeamGoalKeeper(false) }, float.MaxValue);
        }
    }

    public SoccerPlayer GetTeamGoalKeeper(bool fromTeam1)
    {
        // Returns the first goalkeeper in array order, or null if the team has none.
        return fromTeam1 ? Team1.ToList().Find(x => x.currentFBPosition == FootballPosition.Goalkeeper) : Team2.ToList().Find(x => x.currentFBPosition == FootballPosition.Goalkeeper);
    }

    public List<SoccerPlayer> GetTeamDefenders(bool fromTeam1)
    {
        // Each of these role getters builds a new list on every call, in array order, and returns
        // an empty list when no one has the role.
        return fromTeam1 ? Team1.ToList().FindAll(x => x.currentFBPosition == FootballPosition.Defender).ToList() : Team2.ToList().FindAll(x => x.currentFBPosition == FootballPosition.Defender).ToList();
    }

    public List<SoccerPlayer> GetTeamMidfielders(bool fromTeam1)
    {
        return fromTeam1 ? Team1.ToList().FindAll(x => x.currentFBPosition == FootballPosition.Midfielder).ToList() : Team2.ToList().FindAll(x => x.currentFBPosition == FootballPosition.Midfielder).ToList();
    }

    public List<SoccerPlayer> GetTeamStrikers(bool fromTeam1)
    {
        return fromTeam1 ? Team1.ToList().FindAll(x => x.currentFBPosition == FootballPosition.Striker).ToList() : Team2.ToList().FindAll(x => x.currentFBPosition == FootballPosition.Striker).ToList();
    }

    private void OnDrawGizmos()
    {
        // Only draws in play mode, as a 5-unit yellow sphere around the controlled player.
        if (!Application.isPlaying)
            return;

        if (playerControl != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(playerControl.transform.position, 5);
        }
    }

    /// <summary>
    /// Only logs each unassigned panel; play carries on, and later calls such as Revancha and
    /// AcaboJuego use these panels without null checks.
    /// </summary>
    void VerificarReferencias()
    {
        if (panelReinicio == null)
        {
            print("falta asignar el panel reinicio");
        }

        if (panelInicio == null)
        {
            print("falta asignar el panel inicio");
        }

        if (jostic == null)
        {
            print("falta asignar el panel de los joystics");
        }
        if (buttons == null)
        {
            print("falta asignar el panel donde estan los botones");
        }
    }

    public void CargarScena()
    {
        // timeScale persists across scene loads, so it is put back to 1 first in case the match
        // was paused.
        Time.timeScale = 1;
        SceneManager.LoadScene("Game");
    }

    public void RegresarAlMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Takes one point from each side that has any, resets the clock to 60 seconds and the
    /// countdown to 3, and turns the touch controls back on.
    /// </summary>
    public void Revancha()
    {
        if (Team1Points > 0)
        {
            Team1Points--;
            Team1PointsText.text = Team1Points.ToString();
        }
        if (Team2Points > 0)
        {
            Team2Points--;
            Team2PointsText.text = Team2Points.ToString();
        }
        matchTime = 60;
        countDown = 3;
        Time.timeScale = 1;
        jostic.SetActive(true);
        buttons.SetActive(true);
    }

    public void AcaboJuego()
    {
        if (matchTimeText != null)
        {
            // Casting to int truncates, so 59.7 seconds shows as 00:59, and a slightly negative
            // time shows as 00:00.
            matchTimeText.text = ((int)matchTime / 60).ToString("00") + ":" + ((int)matchTime % 60).ToString("00");
        }

        CountDown();

        // The active check on panelReinicio makes the end-of-match steps run only on the first
        // frame after time runs out.
        if (matchTime <= 0 && !panelReinicio.activeSelf)
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayAudioShot(whistleSFX);
            }

            matchTime = 0;
            activeTimer = false;
            inGameUI.SetActive(false);
            panelInicio.SetActive(false);
            panelReinicio.SetActive(true);
            if (panelReinicio.TryGetComponent(out GameOverUI gameOverUI))
            {
                gameOverUI.SetGameOver(Team1Points, Team2Points);
            }

            ActivarCamaraVictoria();
        }

        // Runs after the end check, so the frame that crosses zero is handled on the next Update;
        // scaled time means the clock stops while timeScale is 0.
        if (activeTimer)
        {
            matchTime -= Time.deltaTime;
        }

    }

    /// <summary>
    /// Lowers the current camera's priority, swaps the field over to WinCamera and raises it. The
    /// winning team's first striker is followed, so that team needs at least one striker; on a draw
    /// Follow is left unchanged.
    /// </summary>
    void ActivarCamaraVictoria()
    {
        camera.Priority = 0;
        camera = WinCamera;
        camera.Priority = 1;

        if (Team1Points > Team2Points)
        {
            camera.Follow = GetTeamStrikers(true)[0].transform;
        }
        if (Team1Points < Team2Points)
        {
            camera.Follow = GetTeamStrikers(false)[0].transform;
        }
    }

    /// <summary>
    /// Each of 3, 2 and 1 fires once, when matchTime first falls to that value. At 2.5 seconds with
    /// countDown 3, only i = 3 matches, countDown becomes 2 and "3" is shown. If time jumps from
    /// above 3 to 0.5 in one frame, all three steps match, countDown ends at 0 and only "1" is
    /// shown.
    /// </summary>
    void CountDown()
    {
        bool countDownFlag = false;

        for (int i = 3; i > 0; i--)
        {
            if (matchTime <= i && countDown >= i)
            {
                countDownFlag = true;
                countDown = i - 1;
            }
        }

        if (countDownFlag)
        {
            if (suddenMsg != null)
                Instantiate(suddenMsg, msgCanvas.transform).SetInitialData($"{countDown + 1}", 1, 1, 2, 1, 0);

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayAudioShot(countDownSFX);
            }
        }
    }

    public void SetLastShooter(SoccerPlayer player)
    {
        lastShooter = player;
    }

    /// <summary>
    /// False once the clock reaches zero, and also before StartMatch turns the timer on.
    /// </summary>
    public bool GameIsActive()
    {
        return matchTime > 0 && activeTimer;
    }
}
