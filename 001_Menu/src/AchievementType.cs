/*
 * Serializable enum of six achievement kinds: weapon hits, kills and point captures.
 */
using System;

[Serializable]
public enum AchievementType
{
    TurretHit,
    TorpedoHit,
    RocketHit,
    Kill,
    CapturePoint,
    AssistCapturePoint,
}
