using System;
using System.Collections.Generic;
using System.Linq;
using GraphTool;
using Menu.UI.Panels;
using DraviBex.SharedLogic.Modules;
using UnityEngine;

namespace Menu.UI.Graphs
{
  /// <summary>
  /// Builds the part graph of the selected ship for the panel's part type, one row of nodes per
  /// depth. Selecting a node puts that part on the viewed ship data and redraws the ship.
  /// </summary>
  public class ShipPartsGraphHost : MonoBehaviour
  {
    #region Editor fields

    public UpgradeNodeWidget UpgradeNode;
    public RectTransform UpgradeRow;

    #endregion

    #region Private fields

    private readonly List<UpgradeNodeWidget> _Nodes = new List<UpgradeNodeWidget>();

    private UpgradeNodeWidget _SelectedNode;

    #endregion

    // ReSharper disable once InconsistentNaming
    public event Action OnSelectedNodeChanged;

    public UpgradeNodeWidget SelectedNode
    {
      get { return _SelectedNode; }

      private set
      {
        // As in the weapons host, the part is applied before listeners run, so they see the
        // updated ship data.
        if (_SelectedNode != value)
        {
          _SelectedNode = value;
          RefreshSelection();

          if (OnSelectedNodeChanged != null)
            OnSelectedNodeChanged();
        }
      }
    }

    public void RebuildGraph()
    {
      ClearGraph();
      BuildGraph();
      SelectDefault();
    }

    public void RefreshGraph()
    {
      _Nodes.RemoveAll(a => a == null);
      _Nodes.ForEach(a => { a.Refresh(); });
      SelectDefault();
    }

    #region Building

    private void ClearGraph()
    {
      _Nodes.Clear();

      // Destroy is deferred, so the child count stays fixed during this loop.
      for (int i = 0; i < transform.childCount; i++)
        Destroy(transform.GetChild(i).gameObject);
    }

    /// <summary>
    /// Rows follow depth, and nodes keep the order of their links within a row. The row size and
    /// place pick the node's preview sprite.
    /// </summary>
    private void BuildGraph()
    {
      var graph = UpgradeGraphCache.GetGraph(Backend.SelectedShip.ShipModelID, SingletonBehaviour<ShipUpgradePanel>.Instance.UpgradeType);
      var rows = graph.Nodes.Values.GroupBy(GetDepth).OrderBy(a => a.Key);

      foreach (var row in rows)
      {
        var rowTransform = Instantiate(UpgradeRow, transform);
        var rowNodes = row.ToList();

        for (int i = 0; i < rowNodes.Count; i++)
          BuildNode(rowNodes[i], row.Key, i, rowNodes.Count, rowTransform);
      }
    }

    /// <summary>
    /// A root has depth 0 and any other node sits one below its deepest parent, so the depth is
    /// also the part's grade: depth 2 shows MK-III.
    /// </summary>
    private static int GetDepth(GraphNode node)
    {
      return node.Parents.Count == 0 ? 0 : node.Parents.Max(a => GetDepth(a)) + 1;
    }

    private void BuildNode(GraphNode graphNode, int depth, int index, int count, RectTransform row)
    {
      var nodeWidget = Instantiate(UpgradeNode, row);

      _Nodes.Add(nodeWidget);

      nodeWidget.GraphNode = graphNode;
      nodeWidget.Depth = depth;
      nodeWidget.UpgdareIndex = index;
      nodeWidget.UpgradeCount = count;
      nodeWidget.OnClick += OnNodeClicked;
      nodeWidget.Refresh();
    }

    #endregion

    #region Selection/Equipment

    /// <summary>
    /// Selects the node of the equipped part; without one the selection is kept.
    /// </summary>
    private void SelectDefault()
    {
      var equippedPartId = SingletonBehaviour<ShipUpgradePanel>.Instance.GetEquippedPartId();
      var selectedNode = _Nodes.FirstOrDefault(a => a.ShipPartId == equippedPartId);

      if (selectedNode == null)
        return;

      SelectedNode = selectedNode;
    }

    private void OnNodeClicked(UpgradeNodeWidget node)
    {
      SelectedNode = node;
    }

    private void RefreshSelection()
    {
      _Nodes.ForEach(a => { a.SetSelected(a == SelectedNode); });

      var shipData = SingletonBehaviour<HangarController>.Instance.ViewedShipData;

      switch (SelectedNode.ViewedDef.PartType)
      {
        case ShipPartType.Chassis:
          shipData.ShipChassisID = SelectedNode.ShipPartId;
          break;
        case ShipPartType.Deck:
          shipData.ShipDeckID = SelectedNode.ShipPartId;
          break;
        case ShipPartType.Structure:
          shipData.ShipStructureID = SelectedNode.ShipPartId;
          break;
      }

      // Apply changes
      SingletonBehaviour<HangarController>.Instance.SetShipData(shipData);
      SingletonBehaviour<HangarController>.Instance.RefreshShipView();
    }

    #endregion
  }
}
