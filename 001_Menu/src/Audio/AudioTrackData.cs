/*
 * Serializable pair of a track name and a priority.
 */
using System;
using UnityEngine;

namespace Audio {
    [Serializable]
    public sealed class AudioTrackData {
        public string TrackName;
        public int Priority;
    }
}
