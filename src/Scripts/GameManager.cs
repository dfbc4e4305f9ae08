/*
 * A singleton that persists across scenes and whose Awake runs before scripts with the default
 * execution order. It sets the frame-rate cap, holds the player and lineup prefabs and fills both
 * teams with fixed picks from them. Settings and team data are saved through PlayerPrefs and
 * TeamPanel on quit unless isTestMode is set, and LoadGameData reads them back.
 */
using UnityEngine;

[DefaultExecutionOrder(-2)]
public class GameManager : MonoBehaviour
{
    // Singleton
    public static GameManager Instance;
    public int fpsLimit;

    // Para saber si el preset se usa para testear o no
    public bool isTestMode = false; // true => test, false => no test

    [Header("Jugadores")]
    public Player[] playersPrefabs;
    public GameObject[] teamLineupsPrefabsGO;

    // Equipos
    [Header("Equipo 1")]
    public Player[] team1Prefabs;
    public GameObject team1LineupPrefabGO;
    [Header("Equipo 2")]
    public Player[] team2Prefabs;
    public GameObject team2LineupPrefabGO;

    [Header("Cartas")]
    public CardSwapController cardSwap;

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
            // Returning stops a duplicate from overwriting frame settings or team arrays.
            return;
        }

        // vSync is turned off so that Application.targetFrameRate takes effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = fpsLimit;

        // ** PARA TEST SOLAMENTE!!!!
        team1Prefabs = new Player[5];
        team1Prefabs[0] = playersPrefabs[0];
        team1Prefabs[1] = playersPrefabs[3];
        team1Prefabs[2] = playersPrefabs[6];
        team1Prefabs[3] = playersPrefabs[7];
        team1Prefabs[4] = playersPrefabs[11];
        team1LineupPrefabGO = teamLineupsPrefabsGO[2];

        team2Prefabs = new Player[5];
        team2Prefabs[0] = playersPrefabs[1];
        team2Prefabs[1] = playersPrefabs[4];
        team2Prefabs[2] = playersPrefabs[8];
        team2Prefabs[3] = playersPrefabs[9];
        team2Prefabs[4] = playersPrefabs[12];
        team2LineupPrefabGO = teamLineupsPrefabsGO[2];
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void OnApplicationQuit()
    {
        if (!isTestMode)
            SaveGameData();
    }

    public void SaveGameData()
    {
        // Stored under the FpsLimit key; PlayerPrefs.Save afterwards writes all pending keys,
        // including TeamPanel's, to storage.
        PlayerPrefs.SetInt("FpsLimit", fpsLimit);

        // Requires a TeamPanel in the scene; both saving and loading go through its singleton.
        TeamPanel.Instance.SaveData();

        PlayerPrefs.Save();

        Debug.Log("Datos guardados correctamente.");
    }

    public void LoadGameData()
    {
        // Configuraciones
        fpsLimit = PlayerPrefs.HasKey("FpsLimit") ? PlayerPrefs.GetInt("FpsLimit") : fpsLimit;

        // Formación de equipo
        TeamPanel.Instance.LoadData();

        Debug.Log("Datos cargados correctamente.");
    }
}
