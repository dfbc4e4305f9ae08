// The main menu's jobs (issue 7) and its touches (issue 5), through the scene as example/ builds it.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the MainMenu scene with the host's script commands (tap, drag, swipe, key,
/// wait, quit) and finds objects by their scene names. Menu() and Team() give the common starting
/// states.
/// </summary>
public class MainMenuTests : SceneTest
{
    /// <summary>
    /// Instance is read on each use, so P always points at the panel of the scene loaded last.
    /// </summary>
    static TeamPanel P => TeamPanel.Instance;
    /// <summary>
    /// Joins the lineup's character keys with commas so that a whole order compares as one string,
    /// e.g. "felix,rudo,raxo,lupo,leonel".
    /// </summary>
    static string Keys => string.Join(",", P.currentTeamKeysArray);
    static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// activeInHierarchy counts an object under an inactive parent as hidden, which activeSelf
    /// would not.
    /// </summary>
    static bool Active(string name) => Find(name).activeInHierarchy;
    /// <summary>
    /// Reads Button.interactable, so a button can be visible and still report off.
    /// </summary>
    static bool On(string name) => Find(name).GetComponent<Button>().interactable;
    /// <summary>
    /// GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order, so
    /// c[1].y is the rect's top edge in world space.
    /// </summary>
    static float Top(string name) { var c = new Vector3[4]; ((RectTransform)Find(name).transform).GetWorldCorners(c); return c[1].y; }
    /// <summary>
    /// The slot is read from the card's own currentSlot, not from its parent in the hierarchy.
    /// </summary>
    static Transform SlotOf(string card) => Find(card).GetComponent<PlayerCard>().currentSlot.transform;

    // The menu after the start's transition; with the team panel open.
    static void Menu() { Load("MainMenu"); Run("wait 150"); }
    static void Team() { Menu(); Run("tap TeamButton"); }

    /// <summary>
    /// After 150 frames the start's Container has faded away and the team window stays closed until
    /// TeamButton is tapped.
    /// </summary>
    [Fact]
    public void Start_FadesOut_ShowsTeam_PlaysMusic()
    {
        // Wrapping Load in Printed keeps the music line printed while the scene starts, which a
        // later capture would miss.
        string printed = Printed(() => Load("MainMenu"));
        Assert.True(Active("Container"));
        Run("wait 150");
        Assert.False(Active("Container"));
        Assert.False(Active("TeamWindow"));
        Assert.Equal("felix-idle-0", Find("TeamDisplay1").GetComponent<Image>().sprite.name);
        Assert.True(AudioManager.Instance.bgmSource.isPlaying);
        Assert.Contains("sound  BGMSource: MainMenuTheme", printed);
    }

    [Fact]
    public void TeamButton_ShowsTeamBenchAndTactic()
    {
        Team();
        Assert.Equal("felix,rudo,raxo,lupo,leonel", Keys);
        // The copies text reads owned/needed. The upgrade below spends 2 of the 3 copies, leaving
        // "1/4" for the next level.
        Assert.Equal(new[] { "Félix", "PT", "8", "1", "3/2" }, new[] { "Name", "Position", "Average", "Level", "Copies" }.Select(n => Find("Félix").transform.Find(n).GetComponent<TextMeshProUGUI>().text));
        Assert.Equal(FootballPosition.Goalkeeper.GetColor(), Find("TeamSlot1").GetComponent<Image>().color);
        Assert.Equal(new[] { "Rako", "Toby" }, Find("MidfielderSlots").GetComponentsInChildren<PlayerCard>().Select(c => c.name));
        Assert.Equal("Ulmo", Find("GoalkeeperSlots").GetComponentInChildren<PlayerCard>().name);
        // Formation and style come from two separate labels, joined here with a space.
        Assert.Equal("1-2-1 Equilibrado", Text("FormationName") + " " + Text("StyleName"));
    }

    [Fact]
    public void CardInfo_UpgradeRefusedWithoutCopies_DebugKeys_Close()
    {
        Team();
        Run("tap Félix");
        Assert.Equal("Félix 1 3/2", Text("InfoName") + " " + Text("InfoLevel") + " " + Text("InfoCopies"));
        Run("tap UpgradeButton");
        // The level also changes on Félix's card in the team, not only in the info panel.
        Assert.Equal("2 1/4 2", Text("InfoLevel") + " " + Text("InfoCopies") + " " + Find("Félix").transform.Find("Level").GetComponent<TextMeshProUGUI>().text);
        Run("tap UpgradeButton");                       // 1 copy of 4: refused
        Assert.Equal("2 1/4", Text("InfoLevel") + " " + Text("InfoCopies"));
        // After this key sequence the panel reads level 3 with 2 of 10 copies, past the 1 of 4 at
        // which the upgrade button was refused.
        Run("key Alpha1", "key Alpha1", "key Alpha0", "key Alpha2", "key Alpha2", "key Alpha9");
        Assert.Equal("3 2/10", Text("InfoLevel") + " " + Text("InfoCopies"));
        Run("tap InfoCloseButton");
        Assert.False(Active("CardInfoPanel"));
    }

    [Fact]
    public void ChangePanel_Swaps_OffForTwoBenchCards_Cancels()
    {
        Team();
        // Ulmo is a bench goalkeeper picked for Félix, so ChangeButton is enabled and the swap
        // puts ulmo first in the lineup.
        Run("tap Félix", "tap InfoChangeButton", "tap Ulmo");
        Assert.True(On("ChangeButton"));
        Run("tap ChangeButton");
        Assert.Equal("ulmo,rudo,raxo,lupo,leonel", Keys);
        Assert.False(Active("CardChangePanel"));
        // Coraza and Toby are both bench cards, so no swap is offered between them.
        Run("tap Coraza", "tap InfoChangeButton", "tap Toby");
        Assert.False(On("ChangeButton"));
        // Cancel must leave TeamCards under TeamArea and BenchCards under PlayersTab, as the next
        // checks require.
        Run("tap CancelButton");
        Assert.False(Active("FocusOverlay"));
        Assert.Equal("TeamArea", Find("TeamCards").transform.parent.name);
        Assert.Equal("PlayersTab", Find("BenchCards").transform.parent.name);
    }

    [Fact]
    public void Drag_TeamOntoTeamSwaps_BenchOntoTeamCrosses_OnNothingOrBenchReturnsToSlot()
    {
        Team();
        // Neither drop changes the lineup, and a drag does not open the card info panel the way a
        // tap does.
        Run("drag Félix FormationName", "drag Rako Toby");     // on no slot; bench onto bench
        Assert.Equal("felix,rudo,raxo,lupo,leonel", Keys);
        Assert.False(Active("CardInfoPanel"));
        Assert.Equal("TeamSlot1", SlotOf("Félix").name);
        // The card is back exactly over its slot's screen centre, not only reparented.
        Assert.Equal(Host.ScreenCenter(Find("TeamSlot1")), Host.ScreenCenter(Find("Félix")));
        Assert.True(SlotOf("Rako").IsChildOf(Find("MidfielderSlots").transform));

        Run("drag Félix Rudo");
        Assert.Equal("rudo,felix,raxo,lupo,leonel", Keys);
        // Reads the private card array by its field name, so its order must match the key order
        // after the swap.
        Assert.Equal(new[] { "Rudo", "Félix" }, Host.Get<PlayerCard[]>(P.teamCards, "currentCardsArray").Take(2).Select(c => c.name));
        Assert.Equal("TeamSlot2", SlotOf("Félix").name);
        Assert.Equal("TeamSlot1", SlotOf("Rudo").name);

        // A bench card dropped on a team card crosses: Ulmo takes slot 2, and Félix returns to the
        // bench among the goalkeepers, by his position.
        Run("drag Ulmo Félix");
        Assert.Equal("rudo,ulmo,raxo,lupo,leonel", Keys);
        Assert.Equal(CardZone.Bench, Find("Félix").GetComponent<PlayerCard>().currentZone);
        Assert.True(SlotOf("Félix").IsChildOf(Find("GoalkeeperSlots").transform));
        Assert.Contains(P.currentBenchCharactersList, c => c.key == "felix");
        Assert.Equal("TeamSlot2", SlotOf("Ulmo").name);
    }

    [Fact]
    public void FormationButton_MovesSlots_Recolours_KeepsTactic()
    {
        Team();
        // 30 frames let the slots finish their move to the new layout.
        Run("tap FormationsTabButton", "tap UltraDefendingButton", "wait 30");
        Assert.Equal(new Vector2(-110f, 230f), ((RectTransform)Find("TeamSlot2").transform).anchoredPosition);
        // In 1-3, slot 4 holds a defender, so its border takes the defender colour.
        Assert.Contains("image  TeamSlot4: slot-border " + FootballPosition.Defender.GetColor(), Printed("show"));
        Assert.Equal("1-3 Ultra Defensivo", Text("FormationName") + " " + Text("StyleName"));
        Assert.Equal(TacticType.UltraDefending, P.currentTeamTacticType);
        // A second formation tapped mid-move, and the panel closed mid-move, still end in the last formation.
        Run("tap UltraAttackingButton", "tap DefendingButton", "wait 30");
        // Only the last formation tapped counts: slot 2 ends at Defending's (-110, 115), not
        // UltraDefending's (-110, 230).
        Assert.Equal(new Vector2(-110f, 115f), ((RectTransform)Find("TeamSlot2").transform).anchoredPosition);
        // Closing and reopening the panel during the move still ends on Attacking's layout.
        Run("tap AttackingButton", "tap CloseTeamButton", "tap TeamButton", "wait 30");
        Assert.Equal(new Vector2(330f, 115f), ((RectTransform)Find("TeamSlot4").transform).anchoredPosition);
    }

    [Fact]
    public void PositionButtons_ScrollBench_AndFollowScroll()
    {
        Team();
        var sr = Find("BenchCards").GetComponent<ScrollRect>();
        // The section's title top meets the viewport's top to 2 decimals, and the button of the
        // section in view is switched off.
        Run("tap DFButton");
        Assert.Equal(Top("BenchViewport"), Top("DefenderTitle"), 2);
        Assert.False(On("DFButton"));
        Run("wait 2", "tap DLButton");
        // 0 is the bottom end of a vertical ScrollRect, where the last section sits.
        Assert.Equal(0f, sr.verticalNormalizedPosition, 3);
        Assert.False(On("DLButton"));
        // The buttons follow a plain swipe too: DL turns back on and PT goes off.
        Run("wait 2", "swipe BenchCards 0 -900");
        Assert.False(On("PTButton"));
        Assert.True(On("DLButton"));
    }

    [Fact]
    public void Tabs_ShowPlayersOrFormations()
    {
        Team();
        Assert.True(Active("PlayersTab") && !Active("FormationsTab"));
        Run("tap FormationsTabButton");
        Assert.True(Active("FormationsTab") && !Active("PlayersTab"));
        Run("tap PlayersTabButton");
        Assert.True(Active("PlayersTab") && !Active("FormationsTab"));
    }

    [Fact]
    public void Quit_SavesTeam_NextStartLoadsIt()
    {
        Team();
        // The changes are made in this run, so what is found after Restart can only come from
        // saved state.
        Run("drag Félix Rudo", "tap FormationsTabButton", "tap DefendingButton", "wait 30", "quit");
        // The quit also leaves FpsLimit at 60 in PlayerPrefs.
        Assert.Equal(60, PlayerPrefs.GetInt("FpsLimit"));
        Restart();
        Team();
        Assert.Equal("rudo,felix,raxo,lupo,leonel", Keys);
        Assert.Equal("TeamSlot1", SlotOf("Rudo").name);
        Assert.Equal("1-1-2", Text("FormationName"));
    }

    [Fact]
    public void Pages_SwipeSnapsToNextPage_IndicatorFollows()
    {
        Menu();
        var sr = Find("Pages").GetComponent<ScrollRect>();
        Run("swipe Pages -900 0", "wait 30");
        // 0.5 is the middle page's normalized position, reached by the snap after one long swipe.
        Assert.Equal(0.5f, sr.horizontalNormalizedPosition, 3);
        // The indicator is drawn full and centred on Dot2, the second page's dot.
        Assert.Contains($"image  Indicator: page-indicator #FFFFFFFF fill 1.00 at {Host.ScreenCenter(Find("Dot2"))}", Printed("show"));
        Run("swipe Pages 200 0", "wait 30");                 // too short: back to page 2
        Assert.Equal(0.5f, sr.horizontalNormalizedPosition, 3);
    }

    [Fact]
    public void Settings_SlidersSetMixerInDecibels_KeptForNextStart()
    {
        Menu();
        var mixer = Host.Get<UnityEngine.Audio.AudioMixer>(Find("SettingsPage").GetComponent<Settings>(), "mainMixer");
        // The mixer starts at 20·log10(0.75) ≈ -2.5 dB, the level of 75 on the slider's 0–100
        // scale.
        Assert.True(mixer.GetFloat("BGM", out float db) && Mathf.Abs(db - 20f * Mathf.Log10(0.75f)) < 1e-3f);
        Run("swipe Pages -900 0", "wait 30", "swipe BGMSlider -200 0");
        float v = Find("BGMSlider").GetComponent<Slider>().value;
        Assert.True(v < 75f);
        // The mixer follows the new value v with the same formula, e.g. v = 50 gives 20·log10(0.5)
        // ≈ -6.0 dB.
        Assert.True(mixer.GetFloat("BGM", out db) && Mathf.Abs(db - 20f * Mathf.Log10(v / 100f)) < 1e-3f);
        Restart();
        Menu();
        // Compared exactly, so the saved value must come back without rounding.
        Assert.Equal(v, Find("BGMSlider").GetComponent<Slider>().value);
    }

    [Fact]
    public void CloseRefreshesMenuTeam_PlayFadesIntoGameWithIt()
    {
        Team();
        // These changes go to the menu display and TeamDataHolder only when the panel is closed.
        Run("drag Ulmo Félix", "tap FormationsTabButton", "tap AttackingButton", "wait 30");
        Assert.Equal("felix-idle-0", Find("TeamDisplay1").GetComponent<Image>().sprite.name);
        Run("tap CloseTeamButton");
        Assert.False(Active("TeamWindow"));
        Assert.Equal("ulmo-idle-0", Find("TeamDisplay1").GetComponent<Image>().sprite.name);
        Assert.Equal("ulmo", TeamDataHolder.Instance.GetTeam1()[0].key);
        Assert.Equal(TacticType.Attacking.GetPositionsArray(), TeamDataHolder.Instance.GetTeam1Positions());
        // The scene is still MainMenu after 100 frames and Game 30 frames later, so the fade ends
        // between those two points.
        Run("tap PlayButton", "wait 100");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Run("wait 30");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("ulmo", TeamDataHolder.Instance.GetTeam1()[0].key);
        // The match's Team 1 is built in the order and positions TeamDataHolder carried over.
        Assert.Equal(new[] { "ulmo", "rudo", "raxo", "lupo", "leonel" }, MatchManager.Instance.Team1.Select(p => p.character.key));
        Assert.Equal(TacticType.Attacking.GetPositionsArray(), MatchManager.Instance.Team1.Select(p => p.currentFBPosition));
    }

    [Fact]
    public void ExitQuits_SafeAreaFitsCanvas()
    {
        // The expected anchors fit a 1920-wide screen: 96/1920 = 0.05 and (96 + 1728)/1920 = 0.95.
        Screen.safeArea = new Rect(96f, 0f, 1728f, 1080f);
        // The finally block gives the full screen back as the safe area whether or not the check
        // passed.
        try
        {
            Menu();
            var rt = (RectTransform)Find("SafeArea").transform;
            Assert.Equal((new Vector2(0.05f, 0f), new Vector2(0.95f, 1f)), (rt.anchorMin, rt.anchorMax));
        }
        finally { Screen.safeArea = new Rect(0f, 0f, Screen.width, Screen.height); }
        // Two snapped swipes reach the third page, where ExitButton is found.
        Run("swipe Pages -900 0", "wait 30", "swipe Pages -900 0", "wait 30", "tap ExitButton");
        Assert.True(Host.HasQuit);
    }
}
