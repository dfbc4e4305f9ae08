// The match-selection screen and the prototype match, through their scenes as example/ builds them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OtherScenesTests : SceneTest
{
    /// <summary>
    /// Fails with a null reference if the object has no Text component.
    /// </summary>
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    /// <summary>
    /// The null-conditional yields null for an Image with no sprite, so an empty slot can be
    /// compared without throwing.
    /// </summary>
    static string Sprite(string name) => Find(name).GetComponent<Image>().sprite?.name;
    /// <summary>
    /// Looked up again on each access, so it always reads the currently loaded scene.
    /// </summary>
    static TeamManager PlayerTeam => Find("PlayerTeam").GetComponent<TeamManager>();

    [Fact]
    public void MatchSelectionFillsDefaultTeamsAndAButtonReplacesItsPosition()
    {
        Load("MatchSelection");
        Assert.Equal(("Félix", "portero1-small"), (Text("PlayerGoalkeeperText"), Sprite("PlayerGoalkeeperSlot")));
        Assert.Equal(("Lupo", "Toby"), (Text("PlayerMidfielder1Text"), Text("PlayerMidfielder2Text")));
        Assert.Equal(("Rayo", "delantero2-small"), (Text("RivalStrikerText"), Sprite("RivalStrikerSlot")));
        Assert.Equal(("Raxo", "Rako"), (Text("RivalMidfielder1Text"), Text("RivalMidfielder2Text")));

        // Taps run in order: the first puts Rako in the player's first midfield slot in place of
        // Lupo, and the second puts Félix in the rival goal.
        Run("tap AddRakoButton", "tap RivalAddFelixButton");

        Assert.Equal(("Rako", "mediocampo3-small"), (Text("PlayerMidfielder1Text"), Sprite("PlayerMidfielder1Slot")));
        Assert.Equal("Toby", Text("PlayerMidfielder2Text"));
        Assert.Equal(("Félix", "portero1-small"), (Text("RivalGoalkeeperText"), Sprite("RivalGoalkeeperSlot")));
        // A tap replaces the holder of the same position, so the team keeps five members.
        Assert.Equal(5, PlayerTeam.jugadores.Count);
    }

    [Fact]
    public void AgregarJugadorAddsWhereThePositionIsFree()
    {
        Load("MatchSelection");
        // Removing the striker frees that position.
        PlayerTeam.jugadores.RemoveAll(j => j.position == FootballPosition.Striker);

        Run("tap AddRayoButton");

        // With the position free, Rayo is appended last rather than replacing anyone.
        Assert.Equal(new[] { "Félix", "Rudo", "Lupo", "Toby", "Rayo" }, PlayerTeam.jugadores.Select(j => j.name));
        Assert.Equal(("Rayo", "delantero2-small"), (Text("PlayerStrikerText"), Sprite("PlayerStrikerSlot")));
    }

    [Fact]
    public void CabyMatchPlacesTheTestTeamsAndMovesTheCurrentPlayerWithTheKeys()
    {
        Load("CabyMatch");
        Transform cam = Find("Main Camera").transform;
        Vector3 camStart = cam.position;
        var tc = TeamController.Instance;
        // The child transforms of lineup 2's Team1, in child order, are the expected spawn points
        // for team1.
        Transform[] points1 = GameManager.Instance.teamLineupsPrefabsGO[2].transform.Find("Team1").Cast<Transform>().ToArray();
        Assert.Equal(points1.Select(p => p.position), tc.team1.Select(p => p.transform.position));
        Assert.Equal(new[] { "ulmo", "coraza", "rako", "raxo", "rayo" }, tc.team2.Select(p => p.playerCharacter.key));
        Assert.Equal(new Vector3(2f, 0f, 0f), tc.team2[4].transform.position);
        Player current = tc.team1[4];
        Assert.Same(current, MatchController.Instance.currentPlayer);

        Run("wait 45");
        // After 45 waits the camera has moved both left and down from its start.
        Assert.True(cam.position.x < camStart.x && cam.position.y < camStart.y);

        Run("key D 30");
        Vector3 moved = current.transform.position;
        Assert.True(moved.x > -1f, $"moved to {moved}");
        // Moving right leaves a yaw of 0, and moving left turns it to 180.
        Assert.Equal(0f, current.transform.eulerAngles.y);
        Run("key A 30");
        Assert.True(current.transform.position.x < moved.x);
        // Compared to three decimals, since eulerAngles can come back as a value just off 180.
        Assert.Equal(180f, current.transform.eulerAngles.y, 3);
        // Only the current player moves; the other four stay on their spawn points.
        Assert.Equal(points1.Take(4).Select(p => p.position), tc.team1.Take(4).Select(p => p.transform.position));

        Run("wait 300");
        // After a longer wait the camera is back exactly where it started.
        Assert.Equal(camStart, cam.position);
    }
}
