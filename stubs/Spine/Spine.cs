// Stand-in for the Spine runtime for Unity: animation tracks whose one-shot animations end half a simulated second after they start.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        public event StartEndDelegate End;

        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }

        /// <summary>
        /// A one-shot animation raises End after 0.5 s, unless another replaced it on its track.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = new Animation { name = animationName } };
            tracks[trackIndex] = entry;
            if (!loop)
            {
                StandIn.After(0.5f, () =>
                {
                    if (GetCurrent(trackIndex) == entry)
                    {
                        End?.Invoke(this, trackIndex);
                    }
                });
            }
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public AnimationState AnimationState { get; private set; } = new AnimationState();
        public Skeleton Skeleton { get; private set; } = new Skeleton();
    }
}
