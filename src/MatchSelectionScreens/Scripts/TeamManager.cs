/*
 * Holds one side's roster of PlayerCharacter cards and shows them in fixed UI slots for
 * goalkeeper, defender, striker and a list of midfield slots. Start replaces the roster with a
 * hard-coded default side chosen by isteamplayer and then redraws it. AgregarJugador swaps in a
 * card by position and redraws. Every redraw first empties the slot texts, then assigns each
 * player to the slot for its position. Midfielders fill the first still-empty midfield text in
 * order.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TeamManager : MonoBehaviour
{
    [Header("Referencias UI")]
    [SerializeField] private Image porteroSlot;
    [SerializeField] private Image defensaSlot;
    [SerializeField] private Image delanteroSlot;
    [SerializeField] private Text porteroText;
    [SerializeField] private Text defensaText;
    [SerializeField] private Text delanteroText;
    /// <summary>
    /// This selects which of the two default sides InicializarEquipoPorDefecto builds: true gives
    /// the Félix line-up, false gives the Ulmo line-up.
    /// </summary>
    [SerializeField] private bool isteamplayer;



    /// <summary>
    /// The roster is built before ActualizarUI because the UI only reflects jugadores.
    /// </summary>
    private void Start()
    {
        InicializarEquipoPorDefecto();
        ActualizarUI();
    }

    /// <summary>
    /// Clearing first means any roster set in the inspector is discarded. Each side gets five
    /// characters: one goalkeeper, one defender, two midfielders and one striker.
    /// </summary>
    private void InicializarEquipoPorDefecto()
    {
        jugadores.Clear();

        if (isteamplayer)
        {
            // Goalkeepers set reflexes and reach in place of defense and stamina. Fields left out
            // of the initializer keep whatever PlayerCharacter gives them.
            jugadores.Add(new PlayerCharacter
            {
                id = 1,
                key = "felix",
                name = "Félix",
                species = "Gato doméstico atigrado",
                rarity = CardRarity.Common,
                position = FootballPosition.Goalkeeper,
                description = "Nacido en los tejados de la ciudad, aprendió a sobrevivir entre sombras y luces de neón...",
                baseShot = 6f,
                baseSpeed = 7f,
                baseDribble = 7f,
                basePass = 5f,
                baseReflexes = 14f,
                baseReach = 12f,
                portraitSprite = Resources.Load<Sprite>("portero1"),
                characterSprite = Resources.Load<Sprite>("portero1-small"),
            });

            jugadores.Add(new PlayerCharacter
            {
                id = 4,
                key = "rudo",
                name = "Rudo",
                species = "Oso pardo",
                rarity = CardRarity.Common,
                position = FootballPosition.Defender,
                description = "Creció en los bosques más fríos, entre montañas y ríos donde aprendió a sobrevivir por instinto...",
                baseShot = 7f,
                baseSpeed = 6f,
                baseDribble = 5f,
                basePass = 7f,
                baseDefense = 14f,
                baseStamina = 12f,
                portraitSprite = Resources.Load<Sprite>("defensa1"),
                characterSprite = Resources.Load<Sprite>("defensa1-small"),
            });

            // The two midfielders are added in this order, so Lupo takes the first midfield slot
            // and Toby the second when the UI is drawn.
            jugadores.Add(new PlayerCharacter
            {
                id = 7,
                key = "lupo",
                name = "Lupo",
                species = "Lobo gris",
                rarity = CardRarity.Common,
                position = FootballPosition.Midfielder,
                description = "Criado en manada, entiende el valor del grupo por encima del individuo...",
                baseShot = 8f,
                baseSpeed = 11f,
                baseDribble = 10f,
                basePass = 12f,
                baseDefense = 6f,
                baseStamina = 11f,
                portraitSprite = Resources.Load<Sprite>("mediocampo2"),
                characterSprite = Resources.Load<Sprite>("mediocampo2-small"),
            });

            jugadores.Add(new PlayerCharacter
            {
                id = 8,
                key = "toby",
                name = "Toby",
                species = "Perro labrador retriever",
                rarity = CardRarity.Common,
                position = FootballPosition.Midfielder,
                description = "Creció entre humanos, aprendiendo el valor del compañerismo y la lealtad...",
                baseShot = 7f,
                baseSpeed = 11f,
                baseDribble = 13f,
                basePass = 10f,
                baseDefense = 7f,
                baseStamina = 9f,
                portraitSprite = Resources.Load<Sprite>("mediocampo4"),
                characterSprite = Resources.Load<Sprite>("mediocampo4-small"),
            });

            jugadores.Add(new PlayerCharacter
            {
                id = 12,
                key = "leonel",
                name = "Leonel",
                species = "León africano",
                rarity = CardRarity.Common,
                position = FootballPosition.Striker,
                description = "Nacido en las llanuras doradas, desde joven aprendió lo que significa liderar...",
                baseShot = 14f,
                baseSpeed = 11f,
                baseDribble = 11f,
                basePass = 6f,
                baseDefense = 5f,
                baseStamina = 10f,
                portraitSprite = Resources.Load<Sprite>("delantero1"),
                characterSprite = Resources.Load<Sprite>("delantero1-small"),
            });
        }
        else
        {
            // The other side mirrors the first: one goalkeeper, one defender, two midfielders
            // (Raxo then Rako) and one striker.
            jugadores.Add(new PlayerCharacter
            {
                id = 2,
                key = "ulmo",
                name = "Ulmo",
                species = "Búho real europeo",
                rarity = CardRarity.Common,
                position = FootballPosition.Goalkeeper,
                description = "Silencioso como el viento nocturno, pasa sus días oculto entre los árboles y sus noches vigilando...",
                baseShot = 5f,
                baseSpeed = 8f,
                baseDribble = 6f,
                basePass = 6f,
                baseReflexes = 12f,
                baseReach = 13f,
                portraitSprite = Resources.Load<Sprite>("portero2"),
                characterSprite = Resources.Load<Sprite>("portero2-small"),
            });

            jugadores.Add(new PlayerCharacter
            {
                id = 5,
                key = "coraza",
                name = "Coraza",
                species = "Tortuga gigante de Aldabra",
                rarity = CardRarity.Common,
                position = FootballPosition.Defender,
                description = "Nació bajo el sol abrasador de las islas del Índico. Su paso es lento, pero cada movimiento suyo tiene propósito...",
                baseShot = 5f,
                baseSpeed = 5f,
                baseDribble = 6f,
                basePass = 8f,
                baseDefense = 13f,
                baseStamina = 13f,
                portraitSprite = Resources.Load<Sprite>("defensa2"),
                characterSprite = Resources.Load<Sprite>("defensa2-small"),
            });

            // This entry uses the same id as Lupo on the other side.
            jugadores.Add(new PlayerCharacter
            {
                id = 7,
                key = "raxo",
                name = "Raxo",
                species = "Zorro rojo",
                rarity = CardRarity.Common,
                position = FootballPosition.Midfielder,
                description = "Nacido en los campos del norte, aprendió a moverse en silencio y a aprovechar cualquier oportunidad...",
                baseShot = 7f,
                baseSpeed = 9f,
                baseDribble = 12f,
                basePass = 13f,
                baseDefense = 6f,
                baseStamina = 9f,
                portraitSprite = Resources.Load<Sprite>("mediocampo1"),
                characterSprite = Resources.Load<Sprite>("mediocampo1-small"),
            });
            jugadores.Add(new PlayerCharacter
            {
                id = 9,
                key = "rako",
                name = "Rako",
                species = "Mapache norteamericano",
                rarity = CardRarity.Common,
                position = FootballPosition.Midfielder,
                description = "Proveniente de los suburbios y los bosques cercanos, se las ingenia para sobrevivir en cualquier lugar...",
                baseShot = 6f,
                baseSpeed = 10f,
                baseDribble = 11f,
                basePass = 12f,
                baseDefense = 8f,
                baseStamina = 8f,
                portraitSprite = Resources.Load<Sprite>("mediocampo3"),
                characterSprite = Resources.Load<Sprite>("mediocampo3-small"),
            });

            jugadores.Add(new PlayerCharacter
            {
                id = 13,
                key = "rayo",
                name = "Rayo",
                species = "Guepardo africano",
                rarity = CardRarity.Common,
                position = FootballPosition.Striker,
                description = "Criado en las sabanas abiertas, aprendió a vivir con el viento como único rival...",
                baseShot = 11f,
                baseSpeed = 14f,
                baseDribble = 12f,
                basePass = 8f,
                baseDefense = 5f,
                baseStamina = 9f,
                portraitSprite = Resources.Load<Sprite>("delantero2"),
                characterSprite = Resources.Load<Sprite>("delantero2-small"),
            });
        }
    }

    /// <summary>
    /// Only the first player with the same position is replaced. With two midfielders, a new
    /// midfielder always overwrites the earlier one, and the second can only change by editing the
    /// list.
    /// </summary>
    public void AgregarJugador(PlayerCharacter nuevo)
    {
        if (nuevo == null)
        {
            Debug.LogWarning("Intentando agregar jugador nulo.");
            return;
        }

        // Validar que no hay duplicados por posición (opcional)
        bool posicionOcupada = false;
        for (int i = 0; i < jugadores.Count; i++)
        {
            if (jugadores[i].position == nuevo.position)
            {
                jugadores[i] = nuevo;
                posicionOcupada = true;
                break;
            }
        }
        // A position not yet in the roster is appended, so the list can grow past five.
        if (!posicionOcupada)
        {
            jugadores.Add(nuevo);
        }

        Debug.Log($"Jugador agregado: {nuevo.name} ({nuevo.position})");
        // Redrawing here keeps the slots matching the roster after every change.
        ActualizarUI();
    }

    /// <summary>
    /// A single-slot position with several players in the list ends up showing the last of them,
    /// because each one overwrites the slot.
    /// </summary>
    private void ActualizarUI()
    {
        LimpiarSlots();

        foreach (var jugador in jugadores)
        {
            switch (jugador.position)
            {
                case FootballPosition.Goalkeeper:
                    ActualizarSlot(porteroSlot, porteroText, jugador);
                    break;
                case FootballPosition.Defender:
                    ActualizarSlot(defensaSlot, defensaText, jugador);
                    break;
                case FootballPosition.Midfielder:
                    // Each midfielder takes the first slot whose text is still empty after
                    // LimpiarSlots. Midfielders beyond the number of slots are not shown.
                    // mediocampistaTexts must have at least as many entries as mediocampistaSlots.
                    for (int i = 0; i < mediocampistaSlots.Count; i++)
                    {
                        if (i < jugadores.Count && mediocampistaTexts[i].text == "")
                        {
                            ActualizarSlot(mediocampistaSlots[i], mediocampistaTexts[i], jugador);
                            break;
                        }
                    }
                    break;
                case FootballPosition.Striker:
                    ActualizarSlot(delanteroSlot, delanteroText, jugador);
                    break;
            }
        }
    }

    /// <summary>
    /// Only the texts are reset; slot images keep their previous sprite until a player overwrites
    /// them. The midfield texts are not null-checked, so every entry must be assigned.
    /// </summary>
    private void LimpiarSlots()
    {
        if (porteroText != null) porteroText.text = "";
        if (defensaText != null) defensaText.text = "";
        if (delanteroText != null) delanteroText.text = "";

        foreach (var texto in mediocampistaTexts)
            texto.text = "";
    }

    private void ActualizarSlot(Image slot, Text text, PlayerCharacter jugador)
    {
        // The image changes only when the character has a portrait sprite, and what the slot
        // receives is the small character sprite.
        if (slot != null && jugador.portraitSprite != null)
        {
            slot.sprite = jugador.characterSprite;
        }

        if (text != null)
        {
            text.text = $"{jugador.name}";
        }
    }

    [Header("Configuración del equipo")]
    public string teamName = "Equipo del Jugador";
    /// <summary>
    /// Start overwrites this list, so values set in the inspector do not survive into play.
    /// </summary>
    public List<PlayerCharacter> jugadores = new List<PlayerCharacter>();

    /// <summary>
    /// The slot images and texts are paired by index. A slot counts as free when its text at the
    /// same index is empty.
    /// </summary>
    [SerializeField] private List<Image> mediocampistaSlots = new List<Image>();
    [SerializeField] private List<Text> mediocampistaTexts = new List<Text>();
}
