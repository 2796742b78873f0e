/*
 * Static entry points for playing named tracks: check the group setting, take a track from
 * AudioPool, stop it if busy, place it and play it. Music is a single-instance 2D play with rise,
 * and 2D sounds play at the world origin.
 */
using Tools.GameSettings;
using UnityEngine;

namespace Audio {
    public static class AudioSystem {
        public static AudioTrack PlayMusic(string trackName) {
            return PlaySound2D(trackName, true, true);
        }

        public static AudioTrack PlaySound2D(string trackName, bool forceSingle, bool rise) {
            return PlaySound3D(trackName, forceSingle, rise, Vector3.zero);
        }

        public static AudioTrack PlaySound3D(string trackName, bool forceSingle, bool rise, Vector3 position) {
            // Returns null when the track's group is switched off in settings, so callers must
            // handle null.
            if (!CanPlayTrack(trackName)) {
                return null;
            }
            var track = AudioPool.Instance.GetTrack(trackName, forceSingle);
            // A reused forceSingle track is stopped first so that Play restarts it.
            if (track.IsPlaying) {
                track.Stop(false);
            }
            track.transform.position = position;
            track.Play(rise);
            return track;
        }

        public static AudioTrack GetTrack(string trackName) {
            return Caches.Audio.Get(trackName);
        }


        public static bool CanPlayTrack(string trackName) {
            switch (GetTrack(trackName).AudioGroup) {
                case AudioGroup.SFX:
                    return GameSettings.Settings.SoundEnabled.AppliedValue;

                case AudioGroup.Music:
                    return GameSettings.Settings.MusicEnabled.AppliedValue;
                
                // Groups other than SFX and Music always play.
                default:
                    return true;
            }
        }
    }
}
