// Replaces the cutscene package's runtime (namespace CinemaDirector); src/CinemaDirector holds the project's part.
// A plain stand-in: the cutscene itself is the engine's animation, so Play only marks it as started.
using System;
using UnityEngine;

namespace CinemaDirector
{
    public enum TimelineTrackGenre { GlobalTrack, MultiActorTrack }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackGroupAttribute : Attribute
    {
        public TrackGroupAttribute(string label, TimelineTrackGenre[] trackGenres) { }
    }

    public class TrackGroup : MonoBehaviour
    {
    }

    public class ActorTrackGroup : TrackGroup
    {
        public Transform Actor;
    }

    public class SetPositionEvent : MonoBehaviour
    {
        public Transform Position;
    }

    public class Cutscene : MonoBehaviour
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }
}
