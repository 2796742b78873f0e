/*
 * Holds the captain skill descriptions as one shared asset, in a single public list.
 */
using System.Collections.Generic;

public class CaptainSkillConfig : Tools.SingletonScriptableObject<CaptainSkillConfig>
{
    public List<CaptainSkillDesription> CaptainSkills;
}
