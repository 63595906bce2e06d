// Stand-in for the Spine runtime: animations are a name and a duration given by the scene, and a
// track's Complete event fires once that duration has passed in engine time. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; }
        public override string ToString() => Name;
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        float time;
        bool completed;

        public Animation Animation { get; internal set; }
        public event TrackEntryDelegate Complete;

        internal void Advance(float delta)
        {
            time += delta;
            if (completed || time < Animation.Duration) return;
            completed = true;
            Complete?.Invoke(this);
        }
    }

    public class AnimationState
    {
        readonly List<Animation> animations;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(List<Animation> animations) { this.animations = animations; }

        /// <summary>
        /// loop is ignored, so Complete fires once per entry, whereas Spine raises it at the end of
        /// every loop.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = animations.Find(a => a.Name == animationName)
                ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return tracks[trackIndex] = new TrackEntry { Animation = animation };
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.GetValueOrDefault(trackIndex);

        internal void Update(float delta)
        {
            foreach (TrackEntry entry in tracks.Values.ToArray()) entry.Advance(delta);
        }

        public override string ToString() => string.Join(", ", tracks.Values.Select(e => e.Animation.Name));
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public List<Spine.Animation> animations = new List<Spine.Animation>(); // the skeleton's data
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState => state ??= new Spine.AnimationState(animations);

        void Update() => AnimationState.Update(Time.deltaTime);
    }
}
