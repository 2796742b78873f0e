/*
 * Keeps a reusable set of audio track objects, created as children of this singleton from the
 * model that AudioSystem.GetTrack returns for a name. GetTrack reuses a matching pooled track and
 * otherwise adds a new one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Audio {
    public sealed class AudioPool : SingletonBehaviour<AudioPool> {
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize() {
            ApplicationBehaviourConstructor.InstantiateBehaviour<AudioPool>();
        }

        public static void Clear() {
            // The list is static and the tracks are child objects, so both are cleared together
            // and the list never holds destroyed tracks.
            _Pool.Clear();
            foreach (Transform tr in Instance.transform) {
                Destroy(tr.gameObject);
            }
        }

        public AudioTrack GetTrack(string trackName, bool forceSingle) {
            // With forceSingle true, the first track of that name is reused even while it plays;
            // with false, playing copies are skipped and a new copy is added.
            var track = _Pool.FirstOrDefault(a => a.Name == trackName && (forceSingle || !a.IsPlaying));
            if (track == null)
                track = AddTrack(trackName);
            return track;
        }

        private AudioTrack AddTrack(string trackName) {
            var model = AudioSystem.GetTrack(trackName);
            var track = Instantiate(model, transform);
            track.name = track.name.RemoveClonePostfix();
            _Pool.Add(track);
            return track;
        }

        private static readonly List<AudioTrack> _Pool = new List<AudioTrack>();
    }
}
