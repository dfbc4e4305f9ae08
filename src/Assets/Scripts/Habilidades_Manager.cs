/*
 * Routes a player's ability use to a handler chosen by the character's natural position, falling
 * back to a basic ability when the character has none or is playing out of position. Goalkeeper
 * saves work differently. For team 1 a save opens a slow-motion window with a camera shift, and
 * Update times that window in real seconds and records an E press. The handler then fires the save
 * or gives up once the timer runs out. For the other team the save is a coin flip, and saves write
 * their odds and roll into static fields on SoccerPlayer.
 */
using System.Collections;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Playables;

public class Habilidades_Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one reached
    /// through it.
    /// </summary>
    public static Habilidades_Manager Instance;
    public CinemachineCamera cinemachineCamera;
    public CinemachineCamera cinemachineCamera2;
    public CinemachineFollow cinemachineFollow;
    public GameObject ball, Ball_porteria;
    public bool Ejecutar_Arquero_Con_E, Ejucuto_Habilidad;
    /// <summary>
    /// Seconds left in the goalkeeper's save window, counted down by Update only while
    /// Ejucuto_Habilidad is set. It is reset to 2 after each save or timeout, so only the first
    /// window lasts 4 seconds.
    /// </summary>
    public float tiempo_Arquero = 4;
    public PlayableDirector Anim_btn_Habilidad_especial;
    public CharAbility StrikerBasicAbility; // Habilidad básica de delantero
    public CharAbility MidfielderBasicAbility; // Habilidad básica de medio campista
    public CharAbility DefenderBasicAbility; // Habilidad básica de defensa
    public CharAbility GoalkeeperBasicAbility; // Habilidad básica de portero

    void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Ejucuto_Habilidad)
        {
            // Unscaled time is used because the save window sets timeScale to 0.1; with scaled
            // time, 2 seconds would take 20 real seconds.
            tiempo_Arquero -= Time.unscaledDeltaTime;

            // Only records the press; the save itself runs the next time Habilidad_Arquero is
            // reached with this flag set.
            if (Input.GetKeyDown(KeyCode.E))
            {
                print("Ejecuto desde E");
                Ejecutar_Arquero_Con_E = true;
            }
        }
    }
    public void UsarHabilidad(SoccerPlayer player_NPC)
    {
        // True when the character's natural position matches the one currently played. The switch
        // below still picks the handler by natural position, so a striker playing defence gets the
        // striker handler with the basic striker ability.
        bool posicionCorrecta = player_NPC.character.position == player_NPC.currentFBPosition;

        switch (player_NPC.character.position)
        {
            case FootballPosition.Striker:
                Habilidad_Delantero(player_NPC, posicionCorrecta);
                break;
            case FootballPosition.Midfielder:
                Habilidad_Medio_Campista(player_NPC, posicionCorrecta);
                break;
            case FootballPosition.Defender:
                Habilidad_Defensa(player_NPC, posicionCorrecta);
                break;
            case FootballPosition.Goalkeeper:
                Habilidad_Arquero(player_NPC, posicionCorrecta);
                break;
        }
    }


    #region Habilidades de Arquero
    /// <summary>
    /// A goalkeeper save happens only when the last shot aimed at this keeper's own goal and the
    /// ball is within 12 units of it along x.
    /// </summary>
    private void Habilidad_Arquero(SoccerPlayer player_NPC, bool posicionCorrecta = true)
    {
        var selectedAbility = player_NPC.character.ability;
        if (!posicionCorrecta || selectedAbility == null)
        {
            selectedAbility = GoalkeeperBasicAbility;
        }

        if (player_NPC.isTeam1)
        {
            print("ultimoArcoApuntado " + SoccerPlayer.ultimoArcoApuntado);
            print("Arco " + MatchManager.Instance.Team1Goal);
            // A shot aimed at the other goal leaves this keeper with nothing to do.
            if (SoccerPlayer.ultimoArcoApuntado != MatchManager.Instance.Team1Goal.gameObject)
            {
                print("No Apunte al arco del equipo 1");
                return;
            }

            // Example: goal at x = 50 and ball at x = 40 give 10, so the window opens; ball at x =
            // 35 gives 15 and nothing happens.
            if (Mathf.Abs(MatchManager.Instance.Team1Goal.position.x - MatchManager.Instance.ball.transform.position.x) <= 12)
            {
                // Opens the window: Update starts the timer, both cameras follow Ball_porteria
                // with a tight damping of 0.1, the prompt animation plays and the game slows to a
                // tenth of its speed. These steps run again on every call while the ball stays in
                // range.
                Ejucuto_Habilidad = true;
                cinemachineCamera.Follow = Ball_porteria.transform;
                this.cinemachineCamera2.Follow = Ball_porteria.transform;
                this.cinemachineFollow.TrackerSettings.PositionDamping = new Vector3(.1f, .1f, .1f);
                Anim_btn_Habilidad_especial.Play();
                Time.timeScale = .1f;

                // The save fires on an E press recorded by Update, or when the player's ability is
                // already flagged active. It restores normal speed, damping and ball tracking,
                // clears every flag, and stores the save chance plus a 0 to 100 roll in
                // SoccerPlayer statics.
                if (Ejecutar_Arquero_Con_E || player_NPC.HabilidadActiva)
                {
                    MatchManager.Instance.managerAnimacionHabilidades.CanvasAnimation(player_NPC, player_NPC.character.abilitySprite, selectedAbility.AbilityName);
                    Debug.Log(player_NPC.character.name + " ha usado su habilidad de portero.");
                    Time.timeScale = 1;
                    this.cinemachineFollow.TrackerSettings.PositionDamping = new Vector3(1, 1, 1);
                    tiempo_Arquero = 2;
                    cinemachineCamera.Follow = ball.transform;
                    cinemachineCamera2.Follow = ball.transform;
                    Anim_btn_Habilidad_especial.Stop();
                    Anim_btn_Habilidad_especial.Evaluate();
                    player_NPC.HabilidadActiva = false;
                    Ejucuto_Habilidad = false;
                    Ejecutar_Arquero_Con_E = false;
                    SoccerPlayer.UltimatePorteroActivo = true;
                    SoccerPlayer.probabilityAtajada = (int)player_NPC.CalculateProbabilityAtajada();
                    SoccerPlayer.randomAtaja = (int)Random.Range(0f, 100f);
                    SoccerPlayer.UltimatePorteroActivo = false;
                    SoccerPlayer.UltimateDelanteroActiva = false;

                }
                // On timeout, undoes the same camera, speed and animation changes without
                // computing a save.
                if (tiempo_Arquero < 0)
                {
                    Debug.Log(player_NPC.character.name + " no ha podido utilizar su habilidad");
                    Time.timeScale = 1;
                    this.cinemachineFollow.TrackerSettings.PositionDamping = new Vector3(1, 1, 1);
                    Anim_btn_Habilidad_especial.Stop();
                    Anim_btn_Habilidad_especial.Evaluate();
                    SoccerPlayer.UltimateDelanteroActiva = false;
                    player_NPC.HabilidadActiva = false;
                    tiempo_Arquero = 2;
                    cinemachineCamera.Follow = ball.transform;
                    cinemachineCamera2.Follow = ball.transform;

                    Ejucuto_Habilidad = false;

                    return;
                }
            }

        }
        else
        {
            print("ultimoArcoApuntado 2 " + SoccerPlayer.ultimoArcoApuntado);
            print("Arco 2 " + MatchManager.Instance.Team2Goal);
            if (SoccerPlayer.ultimoArcoApuntado != MatchManager.Instance.Team2Goal.gameObject)
            {

                print("No Apunte al arco del equipo 2");
                return;
            }
            if (Mathf.Abs(MatchManager.Instance.Team2Goal.position.x - MatchManager.Instance.ball.transform.position.x) <= 12)
            {
                // The float range cast to int gives 0 or 1, and 2 only if the float lands exactly
                // on the maximum. So this keeper saves about half the time, with no slow motion or
                // input.
                int randomValue = (int)Random.Range(0f, 2f);
                print("Random Value: " + randomValue);
                if (randomValue == 1)
                {
                    SoccerPlayer.UltimatePorteroActivo = true;
                    SoccerPlayer.probabilityAtajada = (int)player_NPC.CalculateProbabilityAtajada();
                    SoccerPlayer.randomAtaja = (int)Random.Range(0f, 100f);
                    SoccerPlayer.UltimatePorteroActivo = false;
                    print(Mathf.Abs(MatchManager.Instance.Team2Goal.position.x - MatchManager.Instance.ball.transform.position.x) + " Ulmo");
                    Debug.Log(player_NPC.character.name + " ha usado su habilidad de portero.");
                    MatchManager.Instance.managerAnimacionHabilidades.CanvasAnimation(player_NPC, player_NPC.character.abilitySprite, selectedAbility.AbilityName);
                    SoccerPlayer.UltimateDelanteroActiva = false;
                }
                else
                {
                    print(Mathf.Abs(MatchManager.Instance.Team2Goal.position.x - MatchManager.Instance.ball.transform.position.x) + " Ulmo");
                    Debug.Log(player_NPC.character.name + " no ha podido utilizar su habilidad");
                    SoccerPlayer.UltimateDelanteroActiva = false;
                }
            }
        }

    }
    #endregion

    #region Habilidades de Defensa
    /// <summary>
    /// The defender ability has no range or ball condition: it always plays the banner, starts the
    /// ultimate and clears HabilidadActiva.
    /// </summary>
    private void Habilidad_Defensa(SoccerPlayer player_NPC, bool posicionCorrecta = true)
    {
        var selectedAbility = player_NPC.character.ability;
        if (!posicionCorrecta || selectedAbility == null)
        {
            selectedAbility = DefenderBasicAbility;
        }

        Debug.Log(player_NPC.character.name + " ha usado su habilidad de defensa.");
        MatchManager.Instance.managerAnimacionHabilidades.CanvasAnimation(player_NPC, player_NPC.character.abilitySprite, selectedAbility.AbilityName);
        player_NPC.StartUltimate(selectedAbility);

        player_NPC.HabilidadActiva = false;

    }
    #endregion

    #region Habilidades de Medio Campista
    /// <summary>
    /// Works the same as the defender handler, with the midfielder basic ability as the fallback.
    /// </summary>
    private void Habilidad_Medio_Campista(SoccerPlayer player_NPC, bool posicionCorrecta = true)
    {
        var selectedAbility = player_NPC.character.ability;
        if (!posicionCorrecta || selectedAbility == null)
        {
            selectedAbility = MidfielderBasicAbility;
        }

        Debug.Log(player_NPC.character.name + " ha usado su habilidad de medio campista.");
        MatchManager.Instance.managerAnimacionHabilidades.CanvasAnimation(player_NPC, player_NPC.character.abilitySprite, selectedAbility.AbilityName);
        player_NPC.StartUltimate(selectedAbility);

        player_NPC.HabilidadActiva = false;

    }
    #endregion

    #region Habilidades de Delantero
    private void Habilidad_Delantero(SoccerPlayer player_NPC, bool posicionCorrecta = true)
    {
        var selectedAbility = player_NPC.character.ability;
        if (!posicionCorrecta || selectedAbility == null)
        {
            selectedAbility = StrikerBasicAbility;
        }

        // The striker ultimate starts only while the player holds the ball, but HabilidadActiva is
        // cleared either way, so an attempt made without the ball is spent.
        if (player_NPC.ball != null)
        {
            Debug.Log(player_NPC.character.name + " ha usado su habilidad de delantero.");
            MatchManager.Instance.managerAnimacionHabilidades.CanvasAnimation(player_NPC, player_NPC.character.abilitySprite, selectedAbility.AbilityName);
            player_NPC.StartUltimate(selectedAbility);

        }

        player_NPC.HabilidadActiva = false;
    }

    /// <summary>
    /// Shows the banner using the character's own ability, without the basic fallback, then waits.
    /// WaitForSeconds counts scaled time, so under a timeScale of 0.1 the wait takes ten times
    /// longer.
    /// </summary>
    IEnumerator EsperarAnimacionHabilidad(SoccerPlayer player_NPC, float tiempo)
    {
        // Muestra la animación
        MatchManager.Instance.managerAnimacionHabilidades.CanvasAnimation(player_NPC, player_NPC.character.abilitySprite, player_NPC.character.ability.AbilityName);

        // Espera unos segundos antes de continuar con la habilidad
        yield return new WaitForSeconds(tiempo);
    }

    #endregion
}
