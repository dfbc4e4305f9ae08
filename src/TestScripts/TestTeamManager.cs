/*
 * Fills both teams' marker displays from MatchManager's current players and places each one on the
 * canvas from its start position. Each display array must be at least as long as its team.
 */
using UnityEngine;

public class TestTeamManager : MonoBehaviour
{
    public static TestTeamManager Instance;
    [SerializeField] private TestPlayerDisplay[] Team1Displays;
    [SerializeField] private TestPlayerDisplay[] Team2Displays;

    private void Awake()
    {
        // Only the first instance registers. Later ones leave Instance pointing at the first.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Start()
    {
        ActualizarUI();
    }

    public void ActualizarUI()
    {
        SoccerPlayer[] team1 = MatchManager.Instance.Team1;
        SoccerPlayer[] team2 = MatchManager.Instance.Team2;

        for (int i = 0; i < team1.Length; i++)
        {
            Team1Displays[i].MostrarCarta(team1[i].character);
            Vector3 position = team1[i].startPosition;
            // Dividing by 17.5 and 22 scales field coordinates into the range ActualizarPosicion
            // expects. For example, (8.75, 1, −11) becomes (0.5, 0, −0.5).
            position.x /= 17.5f;
            position.y = 0;
            position.z /= 22;
            Team1Displays[i].ActualizarPosicion(position);
        }

        for (int i = 0; i < team2.Length; i++)
        {
            Team2Displays[i].MostrarCarta(team2[i].character);
            Vector3 position = team2[i].startPosition;
            position.x /= 17.5f;
            position.y = 0;
            position.z /= 22;
            Team2Displays[i].ActualizarPosicion(position);
            Debug.Log(i + " " + position);
        }
    }
}
