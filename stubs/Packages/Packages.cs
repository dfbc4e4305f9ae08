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
        public void Evaluate() { }
    }
}

namespace UnityEngine.U2D.Animation
{
    public class SpriteLibrary : Behaviour
    {
    }

    public class SpriteResolver : Behaviour
    {
    }
}

namespace UnityEngine.Rendering
{
    // FollowCamera imports this namespace and uses nothing from it.
    public class Volume : Behaviour { }
}
