using System.Collections.Generic;

namespace GraphTool
{
    /// <summary>
    /// One named graph of the definitions, its nodes keyed by id.
    /// </summary>
    public class GraphInfo
    {
        public Dictionary<string, GraphNode> Nodes = new Dictionary<string, GraphNode>();
    }

    /// <summary>
    /// A skill or part in a graph. A node with no parents is a root, and any other node opens once
    /// one of its parents is taken.
    /// </summary>
    public class GraphNode
    {
        public string Id;
        public List<GraphNode> Parents = new List<GraphNode>();
    }
}
