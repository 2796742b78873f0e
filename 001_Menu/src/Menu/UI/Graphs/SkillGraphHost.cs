/*
 * Builds the captain skill graph view. On enable, once the backend is initialized, it constructs
 * the graph data and spawns a node widget under each child position marker whose skill id is in
 * that graph. It then selects the first widget it spawned. Every selection goes through the
 * SelectedNode setter, which updates each widget's selected state and then raises
 * OnSelectedNodeChanged; widget clicks route to the same setter. RefreshGraph redraws all widgets
 * and pushes the current selection to the skill info panel singleton. Widgets are spawned only
 * once, so a later rebuild replaces Graph but keeps the existing widgets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tools;
using File = GraphTool.GraphFile;
using GraphTool;
using DraviBex.SharedLogic.Modules;

namespace Menu.UI.Graphs
{
    public class SkillGraphHost : SingletonBehaviour<SkillGraphHost>
    {
        public GraphInfo Graph;

        public NodeWidget SkillNodeWidget;

        /// <summary>
        /// Widgets spawned by InitializeVisualGraph. Once this list is non-empty, later calls skip
        /// spawning.
        /// </summary>
        private List<NodeWidget> _Nodes = new List<NodeWidget>();

        private NodeWidget _SelectedNode;

        public event Action<NodeWidget> OnSelectedNodeChanged;

        public NodeWidget SelectedNode
        {
            get { return _SelectedNode; }
            set
            {
                // Assigning the node that is already selected does nothing, so the event fires
                // only on a real change.
                if (_SelectedNode != value)
                {
                    _SelectedNode = value;
                    // Selection frames are updated before listeners run, so handlers see widgets
                    // already in their new state.
                    RefreshSelection();
                    if (OnSelectedNodeChanged != null)
                    {
                        OnSelectedNodeChanged(_SelectedNode);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the widgets must exist before SelectDefault can pick the first one.
        /// </summary>
        public void RebuildGraph()
        {
            BuildGraph();
            SelectDefault();
        }

        public void RefreshGraph()
        {
            _Nodes.ForEach(a => a.Refresh());
            SingletonBehaviour<SkillTreeInfoPanel>.Instance.RefreshView(SelectedNode);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // If the backend is not ready yet, nothing is built here. The graph stays empty until
            // a later enable or an explicit RebuildGraph call.
            if (Backend.Initialized)
            {
                RebuildGraph();
            }
        }

        private void InitializeVisualGraph()
        {
            if (!_Nodes.IsNullOrEmpty())
            {
                return;
            }

            var skillsNodePos = GetComponentsInChildren<SkillNodePos>();
            foreach (var item in skillsNodePos)
            {
                // Removes the marker's Image so only the spawned widget draws at that spot.
                Destroy(item.GetComponent<Image>());

                GraphNode node;
                // Markers whose id is missing from the graph, or maps to null, get no widget.
                if (Graph.Nodes.TryGetValue(item.SkillId, out node) && node != null)
                {
                    var nodeWidget = Instantiate(SkillNodeWidget, item.transform);
                    nodeWidget.SkillIdSet = item.SkillId;
                    nodeWidget.GetComponentInChildren<Tools.UI.BadgeNotificationWidget>().Path = "Captain/Perks/" + nodeWidget.SkillIdSet;
                    _Nodes.Add(nodeWidget);
                    nodeWidget.GraphNode = node;
                    nodeWidget.OnClick += OnNodeClicked;
                    nodeWidget.Refresh();
                }
            }
        }

        private void BuildGraph()
        {
            Graph = GraphLinkConstructor.ConstructGraph(DraviBex.SharedLogic.Modules.GraphType.Offer, "CaptainSkills");
            InitializeVisualGraph();
        }

        public void SelectDefault()
        {
            // Picks the first widget in GetComponentsInChildren order. With no widgets, the
            // current selection is left as it was.
            var selectedNode = _Nodes.Count > 0 ? _Nodes[0] : null;
            if (selectedNode == null)
            {
                return;
            }
            SelectedNode = selectedNode;
        }

        private void OnNodeClicked(NodeWidget node)
        {
            SelectedNode = node;
        }

        private void RefreshSelection()
        {
            _Nodes.ForEach(a => a.SetSelected(a == SelectedNode));
        }
    }
}
