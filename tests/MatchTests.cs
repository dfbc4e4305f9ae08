// The match (issue 8) through the Game scene as example/ builds it, and the physics it rests on (issue 6).
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test runs the Game scene with the host's script commands and reads the match state through
/// MatchManager and the HUD's objects. Random is seeded so that AI choices and save rolls come out
/// the same on every run.
/// </summary>
public class MatchTests : SceneTest
{
    static MatchManager MM => MatchManager.Instance;
    static SoccerPlayer T1(int i) => MM.Team1[i - 1]; // 1 goalkeeper, 2 defender, 3-4 midfielders, 5 striker
    static SoccerPlayer T2(int i) => MM.Team2[i - 1];
    /// <summary>
    /// A HUD label may be either a legacy Text or a TextMeshPro text, so both are tried.
    /// </summary>
    static string Txt(string name) => Find(name).GetComponent<Text>()?.text ?? Find(name).GetComponent<TMP_Text>().text;
    /// <summary>
    /// The fill is kept in 0–1 by Image.fillAmount's clamp.
    /// </summary>
    static float Meter => Find("SpecialMeter").GetComponent<Image>().fillAmount;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from seed 7.
    /// </summary>
    public MatchTests() => Random.InitState(7);

    /// <summary>
    /// The two frames after StartButton let the match begin before a test acts.
    /// </summary>
    static void KickOff() { Load("Game"); Run("tap StartButton", "wait 2"); }

    // Sets a player at a spot with the ball, as TestBall gives it on a touch.
    static SoccerPlayer Give(SoccerPlayer p, float x, float z)
    {
        // Players stand at y 1, while the ball rests at 0.35.
        p.transform.position = new Vector3(x, 1, z);
        // Parents the ball to the player. The frame waited after this lets the match see the new
        // owner.
        MM.ball.SetPlayerParent(p.transform);
        Run("wait 1");
        return p;
    }

    [Fact]
    public void KickOff_PlacesBothTeams_ShowsLineups_StartsTimerWhistleAndMusic()
    {
        Load("Game");
        Assert.Equal("Félix", Txt("Team1Lineup_1Name"));
        Assert.Equal("Rayo", Txt("Team2Lineup_5Name"));
        // Goalkeepers start deep at x -17.5. Team 2's striker starts at 3.5, but Team 1's striker
        // is placed at -3.5 on the field.
        Assert.Equal(new Vector3(-17.5f, 0, 0), T1(1).startPosition);
        Assert.Equal(new Vector3(3.5f, 0, 0), T2(5).startPosition);
        Assert.Equal(-3.5f, T1(5).transform.position.x);
        // Before StartButton the clock does not run: 60 frames still show 01:00.
        Run("wait 60");
        Assert.Equal("01:00", Txt("MatchTime"));
        string printed = Printed("tap StartButton", "wait 90");
        Assert.False(Find("StartPanel").activeSelf);
        Assert.True(Find("Joystick").activeInHierarchy);
        Assert.Equal("00:58", Txt("MatchTime"));
        Assert.Equal(T1(5), MM.playerControl);
        Assert.Contains("sound  SFXSource: start-whistle", printed);
        Assert.Contains("sound  BGMSource: match-bgm", printed);
        Assert.True(AudioManager.Instance.bgmSource.isPlaying);
    }

    [Fact]
    public void Control_StickAndKeysMove_RunSpendsStamina_SwitchTakesTheMateNearestTheBall()
    {
        KickOff();
        SoccerPlayer me = T1(5);
        Vector3 p0 = me.transform.position;
        // Arguments are x, y and frames: 30 frames of 0.9 to the right move the striker more than
        // 1 unit in x.
        Run("stick 0.9 0 30");
        Assert.True(me.transform.position.x > p0.x + 1);
        Run("key W 30");
        Assert.True(me.transform.position.z > p0.z + 1);
        // L turns running on: the run particles play and stamina drops. The L on the next line
        // turns it off again.
        Run("key L", "stick 0 -0.9 30");
        Assert.Contains("particles Team1_5 RunParticles: playing", Printed("show"));
        Assert.True(me.GetStaminaRatio() < 1);
        Run("key L");
        Assert.DoesNotContain("RunParticles", Printed("show"));
        // With Team 2 holding the ball, control stays where it is until K switches it.
        Give(T2(2), 8, 8);
        Assert.Equal(me, MM.playerControl);
        Run("key K");
        // The expected player is the nearest teammate to the ball, the current player left out.
        SoccerPlayer nearest = MM.Team1.Where(p => p != me).OrderBy(p => Vector3.Distance(p.transform.position, MM.ball.transform.position)).First();
        Assert.Equal(nearest, MM.playerControl);
    }

    [Fact]
    public void Switch_WithTheBall_PassesToTheMateInTheMovingDirection()
    {
        KickOff();
        Give(T1(5), -6, -8);
        T1(3).transform.position = new Vector3(-6, 1, -3);
        // The passer moves along +z with W, where T1(3) stands 5 units ahead at z -3, so K passes
        // to it and hands it control.
        Run("key W 2", "key K");
        Assert.Equal(T1(3), MM.playerControl);
        Run("wait 60");
        Assert.Equal(T1(3), MM.GetBallOwner());
    }

    [Fact]
    public void AI_PicksUpPassesTacklesShoots_TheGoalkeeperCatchesTheShot()
    {
        var log = new List<string>();
        Debug.Logged += (t, m) => log.Add(m);
        KickOff();
        Run("wait 600");
        Assert.Contains("Team2_5 has the ball!", log);
        Assert.Contains(log, m => m.Contains(" passes the ball to "));
        Assert.Contains(log, m => m.EndsWith(" tackled"));
        Assert.Contains("Shoot to goal", log);
        List<string> afterShot = log.Skip(log.IndexOf("Shoot to goal")).ToList();
        Assert.Contains("goalkeepercancatchTrue", afterShot);                                     // the catch chance won
        Assert.Equal("Team1_1 has the ball!", afterShot.First(m => m.EndsWith(" has the ball!"))); // the goalkeeper has the shot
    }

    /// <summary>
    /// Around (0, 1, -10) with range 3, T2(2) is 1 away and T2(3) is 2 away, and both are returned
    /// in that order.
    /// </summary>
    [Fact]
    public void AI_ClosePlayersAreAllThoseInRange()
    {
        KickOff();
        T2(2).transform.position = new Vector3(1, 1, -10);
        T2(3).transform.position = new Vector3(2, 1, -10);
        Assert.Equal(new[] { T2(2), T2(3) }, MM.GetClosePlayers(new Vector3(0, 1, -10), false, new List<SoccerPlayer>(), 3));
    }

    [Fact]
    public void Touch_AFreeBallIsPickedUp()
    {
        KickOff();
        T1(2).transform.position = new Vector3(-6, 1, 8);
        // The ball is 0.5 from the player at its resting height, close enough to be picked up
        // within 5 frames.
        MM.ball.transform.position = new Vector3(-6.5f, 0.35f, 8);
        Run("wait 5");
        Assert.Equal(T1(2), MM.GetBallOwner());
        Assert.Equal(MM.ball, T1(2).ball);
        Assert.Equal(T1(2), MM.playerControl);
    }

    [Fact]
    public void Touch_AfterAFailedSaveTheGoalkeeperCatchesOnceAnotherTookTheBall()
    {
        var log = new List<string>();
        Debug.Logged += (t, m) => log.Add(m);
        KickOff();
        Give(T1(5), 8, 0).lookDirection = Vector3.right;
        Random.InitState(4);                                 // a seed whose save roll fails
        Run("key J", "wait 2");
        Assert.Contains("goalkeepercancatchFalse", log);
        // After the failed save the ball is moved to a Team 1 defender, so another player has
        // touched it before the keeper's turn.
        T1(2).transform.position = new Vector3(-6, 1, 8);
        MM.ball.transform.position = new Vector3(-6.5f, 0.35f, 8);
        Run("wait 5");
        Assert.Equal(T1(2), MM.GetBallOwner());
        T1(2).LoseBall();                                     // as a tackle frees it
        // A zero shot leaves the ball free and still, so the keeper placed 0.5 away picks it up.
        MM.ball.Shoot(Vector3.zero, 0);
        T2(1).transform.position = new Vector3(15, 1, 0);
        MM.ball.transform.position = new Vector3(14.5f, 0.35f, 0);
        Run("wait 5");
        Assert.Equal(T2(1), MM.GetBallOwner());
    }

    [Fact]
    public void Goal_ShotIntoTheRivalGoalScoresOnce_SendsAllBack_ResetsTheBall()
    {
        KickOff();
        // The rival keeper is moved off the goal line so the shot from x 13 is not caught.
        T2(1).transform.position = new Vector3(17.5f, 1, -9);
        Give(T1(5), 13, 0);
        Assert.Contains("sound  SoundFX(Clone): kick", Printed("key J", "wait 2"));
        Assert.Equal("leonel-shoot-0", T1(5).sr.sprite.name);
        // The goal is counted once over the 60 frames, not on each frame the ball is inside.
        string printed = Printed("wait 60");
        Assert.Equal(1, MM.Team1Points);
        Assert.Equal("1", Txt("Team1Score"));
        Assert.Equal("0", Txt("Team2Score"));
        Assert.Contains("sound  SoundFX(Clone): goal", printed);
        Run("wait 180");
        // 180 frames after the goal every player is walking back on its own.
        Assert.All(MM.Team1.Concat(MM.Team2), p => Assert.Equal((int)SoccerPlayer.PlayerStates.AutoMove, p.playerState));
        Run("wait 150");
        Assert.Equal(1, MM.Team1Points);
        // After 150 more frames the ball is back at the centre spot at its resting height, and the
        // score is unchanged.
        Assert.Equal(new Vector3(0, 0.35f, 0), MM.ball.transform.position);
        Assert.False(MM.ball.isGoal);
    }

    [Fact]
    public void Tackle_TakesTheBallFromARival()
    {
        KickOff();
        Give(T2(2), 0, 8);
        // Team 1's striker stands 1.5 to the left of the carrier and faces right, so J is a tackle
        // and not a shot.
        T1(5).transform.position = new Vector3(-1.5f, 1, 8);
        T1(5).lookDirection = Vector3.right;
        Run("key J", "wait 10");
        Assert.NotEqual(T2(2), MM.GetBallOwner());
        Assert.Null(T2(2).ball);
        Assert.Equal((int)SoccerPlayer.PlayerStates.Stunned, T2(2).playerState);
        Assert.StartsWith("coraza-stunned-", T2(2).sr.sprite.name);
    }

    [Fact]
    public void Shot_AimedAtAGoalSetsTheCatchChance_OneAimedAwayDoesNotAndBouncesOffTheWall()
    {
        KickOff();
        // probabilityAtajada is static, so it is zeroed here to show that the shot aimed away
        // leaves it untouched.
        SoccerPlayer.probabilityAtajada = 0;
        Give(T1(5), 0, 9);
        T1(5).lookDirection = Vector3.forward;
        Assert.Contains("sound  SFXSource: bounce", Printed("key J", "wait 40"));
        Assert.Equal(0, SoccerPlayer.probabilityAtajada);
        Assert.Equal(11.65f, MM.ball.transform.position.z, 3); // stopped at WallTop's face (z 12) less its radius
        Give(T1(5), 8, 0);
        T1(5).lookDirection = Vector3.right;
        Run("key J", "wait 2");
        Assert.Equal(80, SoccerPlayer.probabilityAtajada); // the defending keeper Ulmo: 75 + reflexes 13/20*10 + reach 12/20*10 - shot 14/20*10
    }

    [Fact]
    public void Special_WithAnEmptyMeterDoesNothing_TheMeterChargesOverTime()
    {
        KickOff();
        Give(T1(5), -6, -8);
        // The meter is close to empty at kickoff, so neither Q nor SpecialButton starts an
        // ability.
        Assert.True(Meter < 0.1f);
        Run("key Q", "wait 5", "tap SpecialButton", "wait 5");
        Assert.False(MM.managerAnimacionHabilidades.fadeIn);
        Assert.Equal("", Txt("AbilityName"));
        Assert.Equal(MM.ball, T1(5).ball);
        Run("wait 300");
        // 300 frames fill about half the meter, and 610 frames fill it completely in the tests
        // that follow.
        Assert.InRange(Meter, 0.45f, 0.6f);
    }

    [Fact]
    public void Special_WhenFull_StrikerPowerShot_MidfielderFullStamina()
    {
        KickOff();
        Run("wait 610");
        Assert.Equal(1f, Meter);
        Give(T1(5), -6, -8).lookDirection = Vector3.right;
        Run("key Q", "wait 2");
        Assert.Equal("Super Disparo", Txt("AbilityName"));
        Assert.Equal("Leonel", Txt("AbilityPlayerName"));
        Assert.True(MM.managerAnimacionHabilidades.fadeIn);
        // Using the ability empties the meter.
        Assert.True(Meter < 0.05f);
        Run("wait 30");
        Assert.Null(MM.GetBallOwner());
        // 30 frames after Q the ball is free and flagged as a power shot.
        Assert.True(MM.ball.GetPowerShot());
        Run("wait 610");
        Assert.False(MM.managerAnimacionHabilidades.fadeIn);    // the banner's time is up
        SoccerPlayer mid = Give(T1(3), -6, -8);
        // Running uses up stamina, so the refill below can be seen.
        Run("key L", "stick 0 0.9 40");
        Assert.True(mid.GetStaminaRatio() < 1);
        Run("key Q", "wait 10");
        Assert.Equal("Estamina máxima", Txt("AbilityName"));
        Assert.InRange(mid.GetStaminaRatio(), 0.99f, 1f); // refilled each frame, running spends 0.05
    }

    [Fact]
    public void Special_AtTeam1sOwnGoal_GoalkeeperAbilitySlowsTimeUntilE()
    {
        KickOff();
        Run("wait 610");
        // From (-9, 8) the direction (-11, 0, -8) points at (-20, 0), beyond Team 1's own goal
        // line at x -17.5.
        Give(T1(5), -9, 8).lookDirection = new Vector3(-11, 0, -8).normalized;
        Run("key Q", "wait 35");
        // 35 frames after Q time runs at 0.1 until E is pressed.
        Assert.Equal(0.1f, Time.timeScale, 3);
        Run("key E", "wait 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Félix", Txt("AbilityPlayerName"));
    }

    [Fact]
    public void Special_AGoalkeeperPlayingInTheFieldUsesItsAbilityAtItsOwnGoal_RaisesTheCatchChance()
    {
        Load("MainMenu");
        // Dragging Ulmo onto Rudo puts a goalkeeper at the defender's position in the match that
        // follows.
        Run("wait 150", "tap TeamButton", "drag Ulmo Rudo", "tap CloseTeamButton", "tap PlayButton", "wait 400", "tap StartButton", "wait 610");
        Assert.Equal(("ulmo", FootballPosition.Defender), (T1(2).character.key, T1(2).currentFBPosition));
        Give(T1(5), -9, 8).lookDirection = new Vector3(-11, 0, -8).normalized;
        // The wait after E lets the meter refill for Ulmo's own special.
        Run("key Q", "wait 35", "key E", "wait 610");                              // a striker's special aimed at Team 1's goal
        Give(T1(2), -9, 0);
        Run("key Q", "wait 2");
        Assert.Equal("Ulmo", Txt("AbilityPlayerName"));
        Assert.InRange(SoccerPlayer.probabilityAtajada, 95, 99);                    // the goalkeeper's ability alone
    }

    [Fact]
    public void TimeUp_CountdownWhistleAndVictory_RematchPlaysOn_ReplayAndMenu()
    {
        KickOff();
        T2(1).transform.position = new Vector3(17.5f, 1, -9);
        Give(T1(5), 13, 0);
        Run("key J");
        var msgs = new HashSet<string>();
        // 248 steps of 15 frames make 3720 frames. Each step records the text of any countdown
        // message on screen.
        string printed = Printed(() =>
        {
            for (int i = 0; i < 62 * 4; i++)
            {
                Run("wait 15");
                foreach (SuddenMsg m in Host.AllObjects().Select(g => g.GetComponent<SuddenMsg>()).Where(m => m != null)) msgs.Add(m.GetComponent<Text>().text);
            }
        });
        Assert.Equal(new HashSet<string> { "3", "2", "1" }, msgs);
        // The final whistle is the last line printed in the whole run.
        Assert.EndsWith("sound  SFXSource: whistle", printed.Trim());
        Assert.True(Find("GameOverPanel").activeSelf);
        Assert.False(Find("Joystick").activeInHierarchy);
        Assert.Equal("1-0", Txt("PointsText"));
        Assert.Equal("¡Victoria!", Txt("TitleText"));
        Assert.Contains("camera WinVCam: priority 1 follows Team1_5 ", Printed("show"));
        CustomAnimator[] team = Enumerable.Range(1, 5).Select(i => Find("GameOverChar" + i).GetComponent<CustomAnimator>()).ToArray();
        // The game-over panel shows Team 1's characters in lineup order, each on its idle
        // animation.
        Assert.Equal(MM.Team1.Select(p => p.character), team.Select(a => a.character));
        Assert.All(team, a => Assert.StartsWith(a.character.key + "-idle-", a.GetComponent<Image>().sprite.name));

        Run("tap RematchButton", "wait 60");
        Assert.Equal((0, 0, "0"), (MM.Team1Points, MM.Team2Points, Txt("Team1Score")));    // one point off each side that has one
        Assert.False(Find("GameOverPanel").activeSelf);
        Assert.True(Find("Joystick").activeInHierarchy);
        Assert.True(MM.GameIsActive());
        Assert.Equal("00:59", Txt("MatchTime"));                                           // the clock restarted at 60

        // 3600 frames let the rematch run out, so ReplayButton is on the game-over panel.
        Run("wait 3600");
        MatchManager first = MM;
        Run("tap ReplayButton", "wait 1");
        // A new MatchManager instance shows that the scene was loaded again, not reset.
        Assert.NotEqual(first, MM);
        Assert.True(Find("StartPanel").activeSelf);
        // 3720 frames play a whole match before MenuButton goes back to the menu.
        Run("tap StartButton", "wait 3720", "tap MenuButton", "wait 1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HUD_IconFollowsTheControlledPlayer_PanelsFollowTheBallOwners()
    {
        KickOff();
        Run("wait 60");
        Assert.Equal("Rayo\n[Guepardo]", Txt("CharInfo2Name"));
        Assert.StartsWith("Leonel", Txt("CharInfo1Name"));
        Give(T1(3), -6, -8);
        // Control is on the midfielder after Give, so the icon, its circle, the stamina bar and
        // Team 1's info panel all follow it.
        Run("key L", "stick 0.9 0 20");
        Transform icon = Find("PlayerIcon").transform;
        Assert.Equal(T1(3).transform.position.x, icon.position.x, 1);
        Assert.Equal(T1(3).transform.position.z, icon.position.z, 1);
        Assert.True(Find("IconCircle").activeSelf);
        Assert.Equal(T1(3).GetStaminaRatio(), Find("StaminaBar").GetComponent<Slider>().value, 2);
        Assert.StartsWith("Lupo", Txt("CharInfo1Name"));
    }

    [Fact]
    public void TestCards_ShowRandomCards_AddOneToTeam1ByPosition()
    {
        Load("Game");
        // Picks the first offered card, out of three, whose name is not in Team 1. Names head
        // their label before a line break.
        int i = Enumerable.Range(1, 3).First(n => MM.Team1.All(p => !Txt($"Card{n}Name").StartsWith(p.character.name + "\n")));
        PlayerCharacter card = Resources.Load<PlayerCardDatabase>("PlayerCardDatabase").characters.First(c => Txt($"Card{i}Name").StartsWith(c.name + "\n"));
        Assert.Equal($"Posición: {card.position}", Txt($"Card{i}Position"));
        Run($"tap AddCard{i}");
        // The added card replaces exactly one Team 1 player, chosen by position, and that player's
        // animator gets the new character.
        SoccerPlayer p = MM.Team1.Single(x => x.character == card);
        Assert.Equal(card, p.sr.GetComponent<CustomAnimator>().character);
        Run("wait 2");
        Assert.StartsWith(card.key + "-idle-", p.sr.sprite.name);
    }

    [Fact]
    public void Animation_FollowsEachPlayersState_CameraFollowsTheBall()
    {
        KickOff();
        Assert.StartsWith("leonel-idle-", T1(5).sr.sprite.name);
        Run("wait 10");
        Assert.StartsWith("rayo-run-", T2(5).sr.sprite.name);
        // With no ball, J makes the striker tackle.
        Run("key J", "wait 2");
        Assert.StartsWith("leonel-tackle-", T1(5).sr.sprite.name);
        Run("wait 20");
        Assert.Equal("leonel-tackle-2", T1(5).sr.sprite.name);  // a finished animation that does not loop holds its last frame
        Run("wait 100");
        Transform cam = Find("Main Camera").transform, ball = MM.ball.transform;
        Vector3 target = ball.parent != null ? ball.parent.position : ball.position;
        // The camera follows the ball's owner, or else the ball, at half its position: a target at
        // x 4 puts the camera at x 2, and in z it also sits 15 back.
        Assert.Equal(0.5f * target.x, cam.position.x, 2);
        Assert.Equal(-15 + 0.5f * target.z, cam.position.z, 2);
        Assert.Contains($"camera Main Camera: at {cam.position}", Printed("show"));
    }
}
