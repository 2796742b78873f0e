using System;

/// <summary>
/// A captain skill's entry in CaptainSkillConfig. MaxBuffValue is the buff that fills the skill's
/// bar in the skill tree.
/// </summary>
[Serializable]
public class CaptainSkillDesription
{
    public string Id;
    public float MaxBuffValue;
}
