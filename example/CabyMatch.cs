// The CabyMatch scene, built in code as its scene file would hold it: the first prototype of the match. GameManager
// gives TeamController its test teams and lineup; the current player moves with the Horizontal/Vertical axes.
using UnityEngine;

public static partial class Scenes
{
    public static void CabyMatch()
    {
        // A test scene with no team panel to save on quit; its GameManager gets OnApplicationQuit even as the menu's
        // duplicate (GameManager.Awake only warns), so without this quitting here throws in SaveGameData.
        PrototypeGameManager().isTestMode = true;

        var ballGO = Node("Ball");
        ballGO.tag = "Ball";
        ballGO.AddComponent<SphereCollider>().radius = 0.25f;
        var ball = ballGO.AddComponent<Ball>();

        Node("MatchController").AddComponent<MatchController>().ball = ball;

        var cam = Node("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 12f, -16f);
        cam.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
        var presentation = Node("PresentationPoints").transform;
        var points = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            points[i] = Node("PresentationPoint" + (i + 1), presentation).transform;
            points[i].position = new Vector3(i == 0 ? -8f : 8f, 6f, -8f);
        }
        var camera = cam.AddComponent<CameraController>();
        Host.Set(camera, "presentationPointsTF", points);

        var tc = Node("TeamController").AddComponent<TeamController>();
        tc.team1ContainerTF = Node("Team1Players").transform;
        tc.team2ContainerTF = Node("Team2Players").transform;
        Host.Set(tc, "camera", camera);
    }
}
