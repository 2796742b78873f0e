/*
 * Keeps a list of registered music entries and plays the one with the highest priority. Every
 * register or unregister reselects and restarts playback, and entries with an empty track name are
 * ignored.
 */
using System.Linq;
using System.Collections.Generic;

namespace Audio {
	public sealed class AudioManager {
		private readonly List<AudioTrackData> _AudioTrackDataList = new List<AudioTrackData>();
		private AudioTrack _Track;

		public void Register(AudioTrackData audioTrackData) {
			if (Utils.IsNullOrEmpty(audioTrackData.TrackName)) {
				return;
			}
			_AudioTrackDataList.Add(audioTrackData);

			Play();
		}

		public void Unregister(AudioTrackData audioTrackData) {
			_AudioTrackDataList.Remove(audioTrackData);

			Play();
		}

		public void Play() {
			if (_Track != null && _Track.IsPlaying) {
				_Track.Stop(true);
			}

			if (_AudioTrackDataList.Count == 0) {
				return;
			}

			// On a priority tie, the earliest registered entry wins. Because Play stops the
			// current track first, the track restarts even when the winner is unchanged.
			int maxPriority = _AudioTrackDataList.Max(a => a.Priority);
			var data = _AudioTrackDataList.First(a => a.Priority == maxPriority);
			_Track = AudioSystem.PlayMusic(data.TrackName);
		}
	}
}
