// Stands in for Spine (spine-unity): SkeletonGraphic and an AnimationState that records the animations set.
using System.Collections.Generic;
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public bool Loop;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

        // Replaces what plays on that track.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        // What plays on that track, or null.
        public TrackEntry GetCurrent(int trackIndex)
        {
            m_Tracks.TryGetValue(trackIndex, out TrackEntry entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public AnimationState AnimationState { get; private set; }

        internal override void StandInAwake()
        {
            Initialize(false);
        }

        // overwrite starts a new animation state even when there is one.
        public void Initialize(bool overwrite)
        {
            if (AnimationState == null || overwrite)
                AnimationState = new AnimationState();
        }
    }
}
