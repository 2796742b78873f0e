/*
 * Memoizes upgrade graphs per ship and upgrade menu type. On the first request for a pair it
 * builds the graph through GraphLinkConstructor under a name derived from the pair, then returns
 * the same GraphInfo on later requests.
 */
using System.Collections.Generic;
using GraphTool;
using DraviBex.SharedLogic.Modules;

public static class UpgradeGraphCache
{
    private static Dictionary<GraphSelector, GraphInfo> _Graphs = new Dictionary<GraphSelector, GraphInfo>();

    public static GraphInfo GetGraph(string shipId, UpgradeMenuType upgradeType)
    {
        var key = new GraphSelector
        {
            ShipID = shipId,
            UpgradeType = upgradeType,
        };
        if (!_Graphs.ContainsKey(key))
        {
            // Add would throw on a duplicate key, and the ContainsKey check just before it rules
            // that out.
            _Graphs.Add(key, LoadGraph(key));
        }
        return _Graphs[key];
    }

    private struct GraphSelector
    {
        public string ShipID;
        public UpgradeMenuType UpgradeType;
    }

    private static GraphInfo LoadGraph(GraphSelector key)
    {
        var graphName = GetGraphName(key);
        return GraphLinkConstructor.ConstructGraph(GraphType.GRAPH_UPGRADE, graphName);
    }

    private static string GetGraphName(GraphSelector key)
    {
        // Ship id s1 with a type named T gives the graph name s1_t.
        return key.ShipID + "_" + key.UpgradeType.ToString().ToLower();
    }
}
