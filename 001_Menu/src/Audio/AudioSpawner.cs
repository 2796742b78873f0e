/*
 * On each enable, schedules every entry of the sequence to play as a 3D sound after its own delay.
 */
using System;
using UnityEngine;

namespace Audio {
    public class AudioSpawner : MonoBehaviour {
        public TrackAndDelay[] AudioSequence;

        private void OnEnable() {
            PlaySequence();
        }

        private void PlaySequence() {
            foreach (var trackAndDelay in AudioSequence) {
                // Each delay counts from enable, not from the previous entry, and the position is
                // read when the action fires.
                this.DelayedAction(trackAndDelay.Delay, () => {
                    AudioSystem.PlaySound3D(trackAndDelay.TrackName, false, false, transform.position);
                });
            }
        }
    }

    [Serializable]
    public class TrackAndDelay {
        public string TrackName;
        public float Delay;
    }
}
