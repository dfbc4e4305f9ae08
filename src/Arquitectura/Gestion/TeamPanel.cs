using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

// Este script gestiona el panel de equipo y banquillo.
// Es responsable de inicializar, mostrar y actualizar las cartas del equipo y banquillo.
[RequireComponent(typeof(RectTransform))]
public class TeamPanel : MonoBehaviour
{
    // Singleton accesible desde otros scripts
    public static TeamPanel Instance;

    // --------------------------------------------------
    // DEFAULT
    // --------------------------------------------------

    [Header("Configuración")]

    // Base de datos de cartas de tipo PlayerCard
    [SerializeField] private PlayerCardDatabase cardDatabase;

    // Prefab utilizado para todas las cartas
    public GameObject cardPrefab;

    // Tipo táctico por defecto (Sistema de guardado global)
    [SerializeField] private TacticType defaultTeamTacticType;

    // Array con el orden de las claves por defecto (Sistema de guardado global)
    [SerializeField] private string[] defaultTeamKeysArray;

    // --------------------------------------------------
    // CURRENT & INITIAL
    // --------------------------------------------------

    [Header("Estado")]

    // Datos actuales visibles & jugables
    public PlayerCharacter[] currentTeamCharactersArray;
    public List<PlayerCharacter> currentBenchCharactersList;

    // Carta seleccionada actualmente
    public PlayerCard currentSelectedCard;

    // Datos actuales del tipo táctico
    public TacticType currentTeamTacticType;

    // Datos actuales de las claves (Sistema de guardado global)
    public string[] currentTeamKeysArray;

    // Datos iniciales visibles & jugables
    private PlayerCharacter[] initialTeamCharactersArray;
    private List<PlayerCharacter> initialBenchCharactersList;

    // Datos iniciales del tipo de táctica (Sistema de guardado global)
    private TacticType initialTeamTacticType = TacticType.Balanced;

    // Datos iniciales de las claves (Sistema de guardado global)
    private string[] initialTeamKeysArray;

    // --------------------------------------------------
    // References
    // --------------------------------------------------

    [Header("Referencias")]

    // Script de la táctica del equipo
    public TeamFormation teamFormation;

    // Script de la gestión de cartas del equipo
    public TeamCards teamCards;

    // Script de la gestión de cartas del banquillo
    public BenchCards benchCards;

    // Script de gestión de la información de carta
    public CardInfoPanel cardInfoPanel;

    // Script de gestión del cambio de carta
    public CardChangePanel cardChangePanel;

    // RectTransform del objeto que contiene el script
    [HideInInspector] public RectTransform rt;

    // --------------------------------------------------
    // Métodos Unity
    // --------------------------------------------------

    #region Unity
    private void Awake()
    {
        // Only the first instance is kept. Destroy is deferred to the end of the frame, so the
        // rest of Awake still runs on a duplicate.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            Debug.LogWarning($"Duplicado eliminado de: '{gameObject.name}'", gameObject);
        }
        
        rt = GetComponent<RectTransform>();

        // Si el TestMode está activo, datos pueden ser modificados desde el inspector
        if (!GameManager.Instance.isTestMode)
        {
            defaultTeamKeysArray = new[] { "felix", "rudo", "raxo", "lupo", "leonel" };
            defaultTeamTacticType = TacticType.Balanced;
            GameManager.Instance.LoadGameData();

            return;
        }
        
        // In test mode the inspector values are used directly and saved data is not read. The
        // clone matters because SetTeamKeys overwrites the initial keys, and that must not alter
        // the serialized defaults.
        initialTeamKeysArray = (string[])defaultTeamKeysArray.Clone();
        initialTeamTacticType = defaultTeamTacticType;
    }

    private void Start()
    {
        // Primero establece los datos de los personajes
        SetTeamCharacters();
        // The team must be set first, because the bench is every character not in the initial
        // team. The tactic comes last.
        SetBenchCharacters();

        // Luego establece la táctica del equipo (y actualiza los datos de las cartas al cambiar de táctica)
        SetTeamTactic();
    }

    private void OnDestroy()
    {
        // Only the live instance clears the reference, so destroying a duplicate does not unset
        // the singleton.
        if (Instance == this)
            Instance = null;
    }
    #endregion

    #region Load & Save Data Methods - m_PlayerPrefs
    public void SaveData()
    {
        // Keys are joined with commas, e.g. {"felix","rudo"} becomes "felix,rudo", so a key must
        // not contain a comma or it loads as two keys.
        PlayerPrefs.SetString("TeamKeysArray", string.Join(",", currentTeamKeysArray));
        // The tactic is stored by enum name. Renaming a member makes older saves fall back to the
        // default on load.
        PlayerPrefs.SetString("TeamTacticType", currentTeamTacticType.ToString());
    }

    // Carga los datos guardados en PlayerPrefs
    public void LoadData()
    {
        // Si la clave 'TeamKeysArray' existe, divide los datos por comas y los guarda.
        // Si no existe, establece los valores por defecto.
        initialTeamKeysArray = PlayerPrefs.HasKey("TeamKeysArray") ? PlayerPrefs.GetString("TeamKeysArray").Split(',') : (string[])defaultTeamKeysArray.Clone();

        // Si la clave 'TeamTacticType' existe y los datos obtenidos se pueden convertir a TacticType, lo guarda.
        if (PlayerPrefs.HasKey("TeamTacticType") && Enum.TryParse(PlayerPrefs.GetString("TeamTacticType"), out TacticType tacticTypeData))
        {
            initialTeamTacticType = tacticTypeData;
        }
        // Si no existe, establece el valor por defecto.
        else
        {
            // Reached when the key is missing or the stored text is not a TacticType name.
            initialTeamTacticType = defaultTeamTacticType;
        }
    }
    #endregion

    #region Team Characters

    // Inicializa el equipo inicial del jugador
    private void SetTeamCharacters()
    {
        // The team size comes from the key count, not the slot count. TeamCards.SetCards reads one
        // character per slot, so there must be at least as many keys as slots.
        int teamSize = initialTeamKeysArray.Length;
        initialTeamCharactersArray = new PlayerCharacter[teamSize];

        // Para cada clave recibida, buscamos su ítem correspondiente en la base de datos
        for (int i = 0; i < teamSize; i++)
        {
            // Unknown keys fall back to characters[0], so the database must not be empty. That
            // fallback can put the same character in two places, and then IndexOf in the swaps
            // only ever finds the first one.
            var character = Array.Find(cardDatabase.characters, c => c.key == initialTeamKeysArray[i]);

            // Por si la clave no es válida, asignamos el primer personaje por defecto
            initialTeamCharactersArray[i] = character != null ? character : cardDatabase.characters[0];
        }

        // Clonamos los datos para que sean modificables sin modificar los datos ORIGINALES
        currentTeamCharactersArray = (PlayerCharacter[])initialTeamCharactersArray.Clone();

        // Sincronizamos las claves con los datos de los personajes establecidos
        SetTeamKeys();

        // Instanciamos los prefabs en los slots y les asignamos su personaje
        teamCards.SetCards(currentTeamCharactersArray);
    }

    // Actualiza los datos iniciales de las claves cuando se obtiene un personaje que NO es por defecto
    private void SetTeamKeys()
    {
        for (int i = 0; i < initialTeamKeysArray.Length; i++)
        {
            // Replaces each key with the key of the character actually resolved, so an invalid
            // saved key becomes characters[0]'s key at the next save.
            initialTeamKeysArray[i] = initialTeamCharactersArray[i].key;
        }

        // Clonamos las claves iniciales para que sean modificables sin modificar las claves ORIGINALES
        currentTeamKeysArray = (string[])initialTeamKeysArray.Clone();
    }

    // Establece el estilo inicial del equipo (Inicialización)
    private void SetTeamTactic()
    {
        // Asignamos la táctica por defecto y actualizamos la formación inicial
        currentTeamTacticType = initialTeamTacticType;
        // SetFormation also refreshes the tactic text and the slot border colours.
        teamFormation.SetFormation(currentTeamTacticType);
    }

    // Actualiza los datos del equipo cuando se intercambian cartas CRUZADO (Equipo <-> Banquillo)
    public void UpdateTeamCharactersCross(PlayerCharacter teamCharacter, PlayerCharacter benchCharacter)
    {
        // Actualizamos los datos en el array correspondiente
        int teamCharacterIndex = Array.IndexOf(currentTeamCharactersArray, teamCharacter);
        // teamCharacter must be in the team, or IndexOf gives -1 and this throws. The bench list
        // is updated separately, by UpdateBenchCharacters.
        currentTeamCharactersArray[teamCharacterIndex] = benchCharacter;

        // Actualizamos las claves para guardar
        UpdateTeamKeys();
    }

    // Actualiza los datos del equipo cuando se intercambian cartas LOCAL (Equipo <-> Equipo)
    public void UpdateTeamCharactersLocal(PlayerCharacter characterA, PlayerCharacter characterB)
    {
        // Obtenemos los índices de los personajes en el array
        int indexA = Array.IndexOf(currentTeamCharactersArray, characterA);
        // Both characters must be in the team array. Equal arguments leave it unchanged.
        int indexB = Array.IndexOf(currentTeamCharactersArray, characterB);

        // Intercambiamos los personajes en el array actual
        (currentTeamCharactersArray[indexA], currentTeamCharactersArray[indexB]) = (currentTeamCharactersArray[indexB], currentTeamCharactersArray[indexA]);

        // Actualizamos las claves para guardar
        UpdateTeamKeys();
    }

    // Actualiza las claves del equipo tras cualquier intercambio de cartas (da igual el tipo de intercambio)
    private void UpdateTeamKeys()
    {
        int teamSize = currentTeamCharactersArray.Length;

        // Iteramos el array actual y actualizamos las claves con los datos de los personajes
        for (int i = 0; i < teamSize; i++)
        {
            // Keeps the keys in slot order, which is the order SaveData writes.
            // currentTeamKeysArray has the same length because both arrays come from the same
            // keys.
            currentTeamKeysArray[i] = currentTeamCharactersArray[i].key;
        }
    }

    // Actualiza los datos del equipo cuando se cambia de táctica
    public void UpdateTeamTactic(TacticType tacticType)
    {
        // Guardamos el tipo de táctica
        currentTeamTacticType = tacticType;
    }

    // Retorna un array ordenado por ID de un array
    private PlayerCharacter[] GetSortedArrayByID(PlayerCharacter[] charactersArray)
    {
        // OrderBy is stable and returns a new array; the input is left unchanged.
        return charactersArray.OrderBy(c => c.id).ToArray();
    }
    #endregion

    #region Bench Characters

    // Inicializa el banquillo del jugador
    private void SetBenchCharacters()
    {
        // Obtenemos todos los items de la base de datos que NO estén en el equipo inicial
        initialBenchCharactersList = new List<PlayerCharacter>();

        // The bench is every database character not in the initial team, compared by reference.
        foreach (var character in cardDatabase.characters)
        {
            if (!initialTeamCharactersArray.Contains(character))
            {
                initialBenchCharactersList.Add(character);
            }
        }
        // Sorted by id, and since OrderBy is stable, equal ids keep their database order.
        initialBenchCharactersList = GetSortedListByID(initialBenchCharactersList);

        // Clonamos los datos para que sean modificables sin afectar a los datos originales
        currentBenchCharactersList = new List<PlayerCharacter>(initialBenchCharactersList);

        // Instanciamos los prefabs en los slots y les asignamos su personaje
        benchCards.SetCards(currentBenchCharactersList);
    }

    // Actualiza los datos del banquillo al intercambiar cartas
    public void UpdateBenchCharacters(PlayerCharacter teamCharacter, PlayerCharacter benchCharacter)
    {
        // Actualizamos los datos en el array correspondiente
        int benchCharacterIndex = currentBenchCharactersList.IndexOf(benchCharacter);
        // benchCharacter must be in the list. teamCharacter takes its place, then the list is
        // re-sorted, so bench indexes are not stable across swaps.
        currentBenchCharactersList[benchCharacterIndex] = teamCharacter;

        // Re-ordenamos la lista
        currentBenchCharactersList = GetSortedListByID(currentBenchCharactersList);
    }

    // Retorna una lista ordenada por ID de una lista
    private List<PlayerCharacter> GetSortedListByID(List<PlayerCharacter> charactersList)
    {
        // Always a new List, so a reference taken before the reassignment keeps the old, unsorted
        // contents.
        return charactersList.OrderBy(c => c.id).ToList();
    }
    #endregion
}
