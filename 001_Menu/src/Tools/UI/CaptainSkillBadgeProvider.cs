/*
 * Badge source for one captain skill; its value is how many more levels the player could buy in
 * that skill right now. GetValue reads free skill points from the captain module, the skill's
 * current level from the active-skills map, and the skill's parents from the skill graph. Refresh
 * stores the result, so the base class fires only on change.
 */
using GraphTool;
using DraviBex.SharedLogic.Modules;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tools.UI
{
    public class CaptainSkillBadgeProvider : BadgeNotificationProvider
    {
        private CaptainSkillDef _SkillDef;

        public CaptainSkillBadgeProvider(string path, string skillId) : base(path)
        {
            SkillId = skillId;
            // Dictionary lookup that throws if the id has no definition.
            _SkillDef = DefinitionsContainer.Instance.Defs.CaptainSkillDefDict[SkillId];
        }

        public string SkillId { get; private set; }

        public void Refresh(GraphInfo skillGraph, CaptainModule captainModule, Dictionary<string, int> activeSkills)
        {
            Value = GetValue(skillGraph, captainModule, activeSkills);
        }

        public int GetValue(GraphInfo skillGraph, CaptainModule captainModule, Dictionary<string, int> activeSkills)
        {
            // A skill absent from the graph never shows a badge.
            if (!skillGraph.Nodes.ContainsKey(SkillId))
            {
                return 0;
            }

            int unusedSkillPoints = captainModule.SkillPoints - captainModule.UsedSkillPoints;
            GraphNode node = skillGraph.Nodes[SkillId];
            // A skill with no entry counts as level 0.
            int activeSkillDepth = activeSkills.ContainsKey(SkillId) ? activeSkills[SkillId] : 0;

            bool hasNoParentSkill = node.Parents.Count == 0;
            // True when the skill is a root, or at least one parent has a level above zero.
            bool isReachable = hasNoParentSkill || node.Parents.Any(p => activeSkills.ContainsKey(p.Id) && activeSkills[p.Id] > 0);
            // Affordable levels capped by the levels left; 7 free points, Cost 2, DepthMax 5 and
            // level 2 give min(7/2 = 3, 5 - 2 = 3) = 3, with integer division rounding down.
            int possibleSkillPointsToSpendInThisSkill = Mathf.Clamp(unusedSkillPoints / _SkillDef.Cost, 0, _SkillDef.DepthMax - activeSkillDepth);
            // The badge is 0 unless the skill is reachable, below DepthMax and at least one level
            // is affordable.
            bool canSpendPoints = isReachable && activeSkillDepth < _SkillDef.DepthMax && _SkillDef.Cost <= unusedSkillPoints;

            return canSpendPoints == true ? possibleSkillPointsToSpendInThisSkill : 0;
        }
    }
}
