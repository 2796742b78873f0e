/*
 * Builds each node's parent and child links from the transform hierarchy plus AdditionalChildren
 * lists. InitNode must run on every node before any SetupNode, because SetupNode adds to other
 * nodes' Children lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GraphData {
    public class GraphNode : MonoBehaviour
    {
#pragma warning disable 0649
        public List<GraphNode> AdditionalChildren;
#pragma warning restore 0649
        
        public string Name => gameObject.name;
        public List<GraphNode> Children { get; private set; }
        public List<GraphNode> Parents { get; private set; }

        public void InitNode() {
            Children = new List<GraphNode>();
            Parents = new List<GraphNode>();
        }

        public void SetupNode() {
            var parent = ExtractGraphNode(transform.parent);
            AddParent(parent);
            for(int i=0; i<transform.childCount; i++) {
                var child = ExtractGraphNode(transform.GetChild(i));
                AddChild(child);
            }
            // Extra links go both ways: each listed node becomes a child here and this node
            // becomes its child, not its parent.
            for (int i = 0; i < AdditionalChildren.Count; i++)
            {
                var child = AdditionalChildren[i];
                if (child == null) {
                    continue;
                }
                AddChild(child);
                child.AddChild(this);
            }
        }

        public void AddParent(GraphNode parent) {
            if(parent != null) {
                Parents.Add(parent);
            }
        }

        public void AddChild(GraphNode child) {
            if(child != null) {
                Children.Add(child);
            }
        }

        /// <summary>
        /// Returns null for a missing transform or one without a GraphNode, which AddParent and
        /// AddChild then ignore.
        /// </summary>
        GraphNode ExtractGraphNode(Transform transform) {
            if(transform == null) {
                return null;
            }
            return transform.GetComponent<GraphNode>();
        }
    }
}
