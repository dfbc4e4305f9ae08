// The prototype match's assets, as prefabs: GameManager's 13 Player prefabs and 3 lineups. Shared by the scenes
// that hold a GameManager.
using UnityEngine;

public static partial class Scenes
{
    // A GameManager as the scenes hold it, with the prototype's Player prefabs and lineups.
    public static GameManager PrototypeGameManager()
    {
        var gm = Node("GameManager").AddComponent<GameManager>();
        gm.fpsLimit = 60;
        gm.playersPrefabs = PlayerPrefabs();
        gm.teamLineupsPrefabsGO = LineupPrefabs();
        return gm;
    }

    // One Player prefab per card id 1..13; ids with no character in the database (3, 6, 11) get a prefab with no
    // character.
    static Player[] PlayerPrefabs()
    {
        var db = Resources.Load<PlayerCardDatabase>("PlayerCardDatabase");
        var prefabs = new Player[13];
        for (int i = 0; i < prefabs.Length; i++)
        {
            PlayerCharacter pc = System.Array.Find(db.characters, c => c.id == i + 1);
            var go = new GameObject(pc != null ? pc.key : "player" + (i + 1));
            go.AddComponent<Rigidbody>();
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<SphereCollider>().isTrigger = true; // ball contact
            go.AddComponent<SpriteRenderer>().sprite = pc?.characterSprite;
            var player = go.AddComponent<Player>();
            player.playerCharacter = pc;
            player.ballControlPointTF = Node("BallControlPoint", go.transform).transform;
            player.ballControlPointTF.localPosition = new Vector3(0.6f, 0f, 0f);
            Host.Set(player, "initialLevel", 1);
            Host.Set(player, "acceleration", 0.2f);
            Host.Set(player, "deceleration", 0.8f);
            prefabs[i] = Host.MakePrefab(player);
        }
        return prefabs;
    }

    // Three lineups (2-1-1, 1-1-2, 1-2-1), each with a "Team1" and a "Team2" of five points in the prefabs' order
    // (goalkeeper, defender, then the rest); team 1 plays on the left, team 2 mirrored and turned.
    static GameObject[] LineupPrefabs()
    {
        float[][] shapes =
        {
            new float[] { -14, 0, -10, 3, -10, -3, -6, 0, -2, 0 },
            new float[] { -14, 0, -9, 0, -6, 0, -2, 3, -2, -3 },
            new float[] { -14, 0, -9, 0, -5, 4, -5, -4, -2, 0 },
        };
        string[] names = { "Lineup_2-1-1", "Lineup_1-1-2", "Lineup_1-2-1" };
        var lineups = new GameObject[3];
        for (int l = 0; l < 3; l++)
        {
            var root = Node(names[l]);
            for (int t = 1; t <= 2; t++)
            {
                Transform team = Node("Team" + t, root.transform).transform;
                float side = t == 1 ? 1f : -1f;
                for (int p = 0; p < 5; p++)
                {
                    Transform point = Node("Point" + (p + 1), team).transform;
                    point.position = new Vector3(side * shapes[l][2 * p], 0f, shapes[l][2 * p + 1]);
                    point.rotation = Quaternion.Euler(0f, t == 1 ? 0f : 180f, 0f);
                }
            }
            lineups[l] = Host.MakePrefab(root);
        }
        return lineups;
    }
}
