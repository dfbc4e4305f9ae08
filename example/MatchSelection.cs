// The MatchSelection scene, built in code as its scene file would hold it.
using UnityEngine;

public static partial class Scenes
{
    public static void MatchSelection()
    {
    }
}
