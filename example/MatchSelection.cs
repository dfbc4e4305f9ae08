// The MatchSelection scene, built in code as its scene file would hold it: the player's team (left) and the rival's
// (right), each a TeamManager with its slots, and under each a button per character that calls AgregarJugador.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds both sides in one loop, player first and rival second. Each side gets a TeamManager
    /// with three named slots, two midfielder slots in lists, and one add button per database
    /// character.
    /// </summary>
    public static void MatchSelection()
    {
        Node("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>().transform;
        var db = Resources.Load<PlayerCardDatabase>("PlayerCardDatabase");
        foreach (bool player in new[] { true, false })
        {
            string side = player ? "Player" : "Rival";
            // The player's side is centred at x = -480 and the rival's at x = 480; the add buttons
            // reuse the same x.
            float x = player ? -480f : 480f;
            var team = UI<Image>(side + "Team", canvas, new Vector2(x, 150f), new Vector2(900f, 600f));
            var tm = team.gameObject.AddComponent<TeamManager>();
            tm.teamName = player ? "Equipo del Jugador" : "Equipo Rival";
            UI<Text>(side + "TeamName", team.transform, new Vector2(0f, 270f), new Vector2(600f, 40f)).text = tm.teamName;
            Host.Set(tm, "isteamplayer", player);
            // The goalkeeper sits lowest at y = -220 and the striker highest at y = 200.
            Slot(tm, "portero", side + "Goalkeeper", new Vector2(0f, -220f));
            Slot(tm, "defensa", side + "Defender", new Vector2(0f, -80f));
            Slot(tm, "delantero", side + "Striker", new Vector2(0f, 200f));
            var midSlots = new List<Image>();
            var midTexts = new List<Text>();
            for (int i = 0; i < 2; i++)
            {
                // A null field keeps Slot from setting named fields; the midfielders go into the
                // lists instead, at x = -200 and 200.
                var (image, text) = Slot(tm, null, side + "Midfielder" + (i + 1), new Vector2(i == 0 ? -200f : 200f, 60f));
                midSlots.Add(image);
                midTexts.Add(text);
            }
            Host.Set(tm, "mediocampistaSlots", midSlots);
            Host.Set(tm, "mediocampistaTexts", midTexts);
            for (int i = 0; i < db.characters.Length; i++)
            {
                PlayerCharacter pc = db.characters[i];
                // Capitalises the first letter of the key, so each key must be non-empty.
                string key = char.ToUpper(pc.key[0]) + pc.key.Substring(1);
                var button = UI<Image>((player ? "" : "Rival") + "Add" + key + "Button", canvas,
                    new Vector2(x + (i % 5 - 2) * 180f, -300f - i / 5 * 80f), new Vector2(170f, 60f)).gameObject.AddComponent<Button>();
                UI<Text>("Label", button.transform, Vector2.zero, new Vector2(170f, 60f)).text = key;
                // pc and tm are fresh in each iteration, so each button adds its own character to
                // its own side's team.
                button.onClick.AddListener(() => tm.AgregarJugador(pc));
            }
        }
    }

    // A slot image with its name text below it; sets the TeamManager's "<field>Slot"/"<field>Text" when named.
    static (Image, Text) Slot(TeamManager tm, string field, string name, Vector2 at)
    {
        var image = UI<Image>(name + "Slot", tm.transform, at, new Vector2(120f, 120f));
        var text = UI<Text>(name + "Text", image.transform, new Vector2(0f, -72f), new Vector2(200f, 24f));
        // Only named slots are handed to the TeamManager as "<field>Slot" and "<field>Text".
        if (field != null)
        {
            Host.Set(tm, field + "Slot", image);
            Host.Set(tm, field + "Text", text);
        }
        return (image, text);
    }
}
