// Stand-in for Unity's packages (Cinemachine, Timeline/Playables, 2D Animation, URP's Rendering namespace):
// they keep the state the scripts set; nothing moves a camera or plays a timeline.
using System;

namespace Unity.Cinemachine
{
    using UnityEngine;

    public class CinemachineCamera : MonoBehaviour
    {
        public int Priority;
        public Transform Follow;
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
    public class PlayableDirector : Behaviour
    {
        public void Play() { }
        public void Stop() { }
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
