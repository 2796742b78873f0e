/*
 * Shared asset listing hint packs, each tying a list of hint strings to one level number.
 */
using System;
using System.Collections.Generic;
using Tools;

[Serializable]
public struct HintPack
{
    public int AssignedLevel;
    public List<string> Hints;

    public static bool operator ==(HintPack a, HintPack b)
    {
        // Hints is compared by list reference, so two packs holding equal but separate lists are
        // unequal.
        return (a.AssignedLevel == b.AssignedLevel) && (a.Hints == b.Hints);
    }

    public static bool operator !=(HintPack a, HintPack b)
    {
        return (a.AssignedLevel != b.AssignedLevel) || (a.Hints != b.Hints);
    }
}

public class HintConfig : SingletonScriptableObject<HintConfig>
{
    public List<HintPack> HintPacks;
}
