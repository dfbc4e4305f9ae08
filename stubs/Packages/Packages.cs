// Stand-in for Unity's packages (Cinemachine, Timeline/Playables, 2D Animation, URP's Rendering namespace):
// they keep state only.
using System;

namespace Unity.Cinemachine
{
    using UnityEngine;

    public class CinemachineCamera : MonoBehaviour
    {
        public int Priority;
        public Transform Follow;
        public Transform LookAt;
    }

    public class CinemachineFollow : MonoBehaviour
    {
        public Vector3 FollowOffset;
        public TrackerSettings TrackerSettings = new TrackerSettings();
    }

    [Serializable]
    public class TrackerSettings
    {
        public Vector3 PositionDamping = Vector3.one;
    }

    public class CinemachineBrain : MonoBehaviour { }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public double time;
        public double duration = 1.0;
        [NonSerialized] public PlayState state;
        public void Play() { state = PlayState.Playing; time = 0; }
        public void Stop() { state = PlayState.Paused; time = 0; }
        public void Pause() => state = PlayState.Paused;
        public void Evaluate() { }
    }
}

namespace UnityEngine.U2D.Animation
{
    public class SpriteLibraryAsset : ScriptableObject { }

    public class SpriteLibrary : Behaviour
    {
        public SpriteLibraryAsset spriteLibraryAsset;
    }

    public class SpriteResolver : Behaviour
    {
        [NonSerialized] string category, label;
        public bool SetCategoryAndLabel(string category, string label) { this.category = category; this.label = label; return true; }
        public string GetCategory() => category;
        public string GetLabel() => label;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour { public float weight = 1f; }
}
