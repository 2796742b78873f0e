/*
 * Creates one CaptainSkillBadgeProvider per captain skill definition under "Captain/Perks/<id>"
 * and registers it globally. It recomputes all of them whenever the captain's skills change or the
 * captain's level rises. Build must run after the backend is ready, because it fetches the captain
 * module and builds the skill graph that every refresh reuses.
 */
using GraphTool;
using DraviBex.SharedLogic.Modules;
using System.Collections.Generic;
using UnityEngine;

namespace Tools.UI
{
    public class CaptainSkillsBadgeController : MonoBehaviour, IBadgeController
    {
        private CaptainModule _CaptainModule;
        private GraphInfo _SkillGraph;
        /// <summary>
        /// Level at the last experience-driven refresh, used to skip experience gains that do not
        /// raise the level.
        /// </summary>
        private int _LastKnownLevel;

        private List<CaptainSkillBadgeProvider> _Providers;

        public void Build()
        {
            // Capacity hint only; the list grows if there are more skills.
            _Providers = new List<CaptainSkillBadgeProvider>(64);
            _CaptainModule = Backend.SharedLogic.GetModule<CaptainModule>();
            _SkillGraph = GraphLinkConstructor.ConstructGraph(GraphType.CaptainSkills, "CaptainSkills");

            _LastKnownLevel = _CaptainModule.Level;

            _CaptainModule.OnSkillsChanged.Subscribe(() => { Refresh(); });
            _CaptainModule.OnExperienceChanged.Subscribe(() =>
            {
                // Refreshes only when the level rises above the stored one; equal or lower levels
                // are ignored.
                if (_CaptainModule.Level > _LastKnownLevel)
                {
                    _LastKnownLevel = _CaptainModule.Level;
                    Refresh();
                }
            });

            DefinitionsContainer.Instance.Defs.CaptainSkillDefs.ForEach(a =>
            {
                string skillId = a.Id;
                string path = "Captain/Perks/" + skillId;

                CaptainSkillBadgeProvider provider = new CaptainSkillBadgeProvider(path, skillId);
                _Providers.Add(provider);
                BadgeNotifications.AddProvider(provider);
            });

            Refresh();
        }

        private void Refresh()
        {
            // One snapshot of the active skills is shared by every provider in this pass.
            var activeSkills = _CaptainModule.ActiveSkils;
            _Providers.ForEach(a => a.Refresh(_SkillGraph, _CaptainModule, activeSkills));
        }
    }
}
