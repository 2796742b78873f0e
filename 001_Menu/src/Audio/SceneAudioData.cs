/*
 * Gives a scene's music and ambient data to SceneAudioManager on Start and withdraws it on
 * destroy.
 */
using UnityEngine;

namespace Audio {
    public class SceneAudioData : MonoBehaviour {
        public AudioTrackData MusicTrackData;
        public AudioTrackData AmbientTrackData;

        private void Start() {
            SceneAudioManager.Instance.Register(this);
        }

        private void OnDestroy() {
            // Instance can be null at destroy time, and then unregistering is skipped.
            if (SceneAudioManager.Instance != null)
                SceneAudioManager.Instance.Unregister(this);
        }
    }
}
