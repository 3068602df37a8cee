// Stand-in for the Spine runtime (namespace Spine): animation data, tracks with timed events, and
// the skeleton's colour. Animations come from SkeletonDataAsset, which the scene builder fills.
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

namespace Spine
{
    public class EventData
    {
        public string Name;

        public EventData(string name)
        {
            Name = name;
        }
    }

    public class Event
    {
        public float Time;
        public EventData Data;

        public Event(float time, string name)
        {
            Time = time;
            Data = new EventData(name);
        }
    }

    public class Animation
    {
        public string Name;
        public float Duration;
        public List<Event> Events = new List<Event>();
    }

    public class TrackEntry
    {
        public int TrackIndex;
        public Animation Animation;
        public bool Loop;
        public float TrackTime;
    }

    public class Skeleton
    {
        public float R = 1, G = 1, B = 1, A = 1;

        public void SetColor(Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }
    }

    public class AnimationState
    {
        readonly SkeletonAnimation owner;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event Action<TrackEntry, Spine.Event> Event;

        public AnimationState(SkeletonAnimation owner)
        {
            this.owner = owner;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var data = owner.skeletonDataAsset;
            var animation = data == null ? null : data.animations.Find(a => a.Name == animationName);
            // An unknown name gets an empty animation with no events and zero duration, where the
            // Spine runtime throws an ArgumentException for an animation it cannot find.
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation ?? new Animation { Name = animationName }, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }

        // Advances every track and raises Event for each timed event passed in [from, to).
        public void Update(float delta)
        {
            foreach (var entry in new List<TrackEntry>(tracks.Values))
            {
                float from = entry.TrackTime, to = from + delta, d = entry.Animation.Duration;
                entry.TrackTime = to;
                foreach (var e in entry.Animation.Events)
                {
                    int times = entry.Loop && d > 0
                        ? (int)(Math.Ceiling((to - e.Time) / d) - Math.Ceiling((from - e.Time) / d))
                        : (e.Time >= from && e.Time < to ? 1 : 0);
                    for (int i = 0; i < times; i++)
                    {
                        if (GetCurrent(entry.TrackIndex) != entry)
                        {
                            break;
                        }
                        if (Event != null)
                        {
                            Event(entry, e);
                        }
                    }
                }
            }
        }
    }
}
