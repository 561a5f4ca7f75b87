using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	/// Group for multi actor tracks.
	/// </summary>
	[TrackGroup("MultiActor Track Group", new TimelineTrackGenre[]{TimelineTrackGenre.MultiActorTrack})]
	public class MultiActorTrackGroup : TrackGroup
	{
		[SerializeField]
		private List<Transform> actors = new List<Transform>();

		/// <summary>
		/// The list of actors used by multiactor tracks in this group.
		/// </summary>
		public List<Transform> Actors
		{
			get { return actors; }
			// Assigning replaces the list reference without copying it, so edits through either
			// reference affect this group.
			set { actors = value; }
		}
	}
}
