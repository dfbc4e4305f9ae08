/*
 * Keeps team 1's characters and tactic positions in one object that outlives scene loads, so a
 * team chosen in the menu reaches the match. The first instance becomes Instance, and later copies
 * destroy themselves.
 */
using UnityEngine;

public class TeamDataHolder : MonoBehaviour
{
    public static TeamDataHolder Instance;
    private PlayerCharacter[] Team1;
    private FootballPosition[] Team1Positions;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            Debug.LogWarning("Duplicado eliminado del objeto: '" + gameObject.name + "'", gameObject);
        }
    }

    void Start()
    {
        // A non-empty team is logged by its first five entries, so it needs at least five members.
        if (Team1 != null && Team1.Length > 0)
            Debug.Log("Equipo actual: " + Team1[0].species + ", " + Team1[1].species + ", " + Team1[2].species + ", " + Team1[3].species + ", " + Team1[4].species);
        else
            Debug.LogWarning("Equipo vacio");
    }

    void OnDestroy()
    {
        // Clearing the static lets a later instance register after this one is gone.
        if (Instance == this)
            Instance = null;
    }

    public PlayerCharacter[] GetTeam1()
    {
        // Returns the stored array itself, so callers share it with this holder.
        return Team1;
    }

    public void SetTeam1(PlayerCharacter[] Team1, TacticType tacticType = TacticType.Balanced)
    {
        this.Team1 = Team1;
        // Positions come from the tactic, Balanced by default, and line up by index with Team1:
        // Team1[i] plays Team1Positions[i].
        Team1Positions = tacticType.GetPositionsArray();
        Debug.Log($"Nuevo equipo registrado{tacticType.GetStyleName()}: {Team1[0].species}/{Team1Positions[0]}, {Team1[1].species}/{Team1Positions[1]}, {Team1[2].species}/{Team1Positions[2]}, {Team1[3].species}/{Team1Positions[3]}, {Team1[4].species}/{Team1Positions[4]}");
    }

    public FootballPosition[] GetTeam1Positions()
    {
        return Team1Positions;
    }
}
