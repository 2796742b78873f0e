using DraviBex.SharedLogic.Modules;
using UnityDI;

namespace GraphTool
{
    /// <summary>
    /// Builds a graph from the definitions' GraphLinkDefs: each link of the graph's type and name
    /// makes its child a node under its parent.
    /// </summary>
    public static class GraphLinkConstructor
    {
        /// <summary>
        /// Returns a new graph on every call, empty when no link has this type and name. A link
        /// with no parent id only adds its child as a root.
        /// </summary>
        public static GraphInfo ConstructGraph(GraphType type, string graphName)
        {
            var graph = new GraphInfo();
            var links = ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs.GraphLinkDefs;

            foreach (var link in links)
            {
                if (link.GraphType != type || link.GraphName != graphName)
                    continue;

                var child = GetNode(graph, link.ChildrenId);
                if (!string.IsNullOrEmpty(link.ParentId))
                {
                    child.Parents.Add(GetNode(graph, link.ParentId));
                }
            }

            return graph;
        }

        private static GraphNode GetNode(GraphInfo graph, string id)
        {
            GraphNode node;
            if (!graph.Nodes.TryGetValue(id, out node))
            {
                node = new GraphNode { Id = id };
                graph.Nodes.Add(id, node);
            }
            return node;
        }
    }
}
