/*
 * On Awake, gathers every GraphNode under this object, takes the first child's node as Root, and
 * initializes all before linking any.
 */
using System.Collections.Generic;
using GraphData;
using UnityEngine;

namespace GraphData {
    public class GraphRoot : MonoBehaviour
    {
        void Awake() {
            InitGraph();
        }

        public GraphNode Root {get; private set;}
        public List<GraphNode> Nodes {get; private set;}

        public void InitGraph() {
            Root = transform.GetChild(0).GetComponent<GraphNode>();
            Nodes = new List<GraphNode>();
            GetComponentsInChildren<GraphNode>(Nodes);

            foreach (var node in Nodes) {
                node.InitNode();
            }
            // Separate passes, since SetupNode appends to other nodes' lists.
            foreach (var node in Nodes) {
                node.SetupNode();
            }
        }
    }
}
