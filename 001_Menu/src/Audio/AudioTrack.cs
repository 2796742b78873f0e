using System.Collections;
using UnityEngine;

namespace Audio {
    /// <summary>
    /// A sound prefab under Resources/Prefabs/Audio, named after its track. Its AudioSource plays
    /// the clip; a rise or a fade ramps the volume between 0 and the prefab's own over FadeTime.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioTrack : MonoBehaviour {
        public AudioGroup AudioGroup;
        public float FadeTime = 1f;

        private AudioSource _Source;
        private float _Volume;
        private Coroutine _Fade;

        public string Name => name;

        /// <summary>
        /// Stays true while fading out, until the source stops.
        /// </summary>
        public bool IsPlaying => _Source.isPlaying;

        private void Awake() {
            _Source = GetComponent<AudioSource>();
            _Volume = _Source.volume;
        }

        public void Play(bool rise) {
            StopFade();
            _Source.volume = rise ? 0f : _Volume;
            _Source.Play();
            if (rise) {
                _Fade = StartCoroutine(FadeTask(_Volume, false));
            }
        }

        public void Stop(bool fade) {
            StopFade();
            if (fade) {
                _Fade = StartCoroutine(FadeTask(0f, true));
            }
            else {
                _Source.Stop();
            }
        }

        private void StopFade() {
            if (_Fade != null) {
                StopCoroutine(_Fade);
                _Fade = null;
            }
        }

        /// <summary>
        /// Unscaled time keeps fades going while the battle has stopped time.
        /// </summary>
        private IEnumerator FadeTask(float targetVolume, bool stopAtEnd) {
            float startVolume = _Source.volume;
            for (float time = 0f; time < FadeTime; time += Time.unscaledDeltaTime) {
                _Source.volume = Mathf.Lerp(startVolume, targetVolume, time / FadeTime);
                yield return null;
            }
            _Source.volume = targetVolume;
            if (stopAtEnd) {
                _Source.Stop();
            }
            _Fade = null;
        }
    }
}
