using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	/// The Group for Director based tracks.
	/// </summary>
	[TrackGroup("Director Group", new TimelineTrackGenre[]{TimelineTrackGenre.GlobalTrack})]
	public sealed class DirectorGroup : TrackGroup
	{

	}
}
