/*
 * Singleton created at load. It sends each scene's ambient data and music data to two separate
 * AudioManager instances, one for each layer. Register and Unregister should get the same
 * SceneAudioData so that both managers see matching calls.
 */
using UnityEngine;

namespace Audio {
    public class SceneAudioManager : SingletonBehaviour<SceneAudioManager> {
        private readonly AudioManager _AmbientManager = new AudioManager();
        private readonly AudioManager _MusicManager = new AudioManager();

        [RuntimeInitializeOnLoadMethod]
        private static void Initialize() {
            ApplicationBehaviourConstructor.InstantiateBehaviour<SceneAudioManager>();
        }

        public void Register(SceneAudioData sceneAudioData) {
            _AmbientManager.Register(sceneAudioData.AmbientTrackData);
            _MusicManager.Register(sceneAudioData.MusicTrackData);
        }

        public void Unregister(SceneAudioData sceneAudioData) {
            _AmbientManager.Unregister(sceneAudioData.AmbientTrackData);
            _MusicManager.Unregister(sceneAudioData.MusicTrackData);
        }
    }
}
