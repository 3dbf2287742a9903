// Stand-in for MSAGL's drawing graph model (Microsoft.Msagl.Drawing is not available here): nodes
// found by id, edges between them, the layer direction and the node shapes.
using System.Collections.Generic;

namespace Microsoft.Msagl.Drawing
{
    /// <summary>
    /// Direction in which the layers of a graph follow each other (LR: left to right).
    /// </summary>
    public enum LayerDirection
    {
        LR
    }

    public enum Shape
    {
        Box
    }

    public class GraphAttr
    {
        public LayerDirection LayerDirection { get; set; } = LayerDirection.LR;
    }

    public class NodeAttr
    {
        public Shape Shape { get; set; } = Shape.Box;
    }

    public class Node
    {
        public Node(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
        public NodeAttr Attr { get; } = new NodeAttr();
    }

    public class Edge
    {
        public Edge(string source, string target)
        {
            Source = source;
            Target = target;
        }

        public string Source { get; private set; }
        public string Target { get; private set; }
    }

    /// <summary>
    /// A directed graph: nodes in the order they were added, each id once.
    /// </summary>
    public class Graph
    {
        private readonly List<Node> _nodes = new List<Node>();
        private readonly Dictionary<string, Node> _nodesById = new Dictionary<string, Node>();
        private readonly List<Edge> _edges = new List<Edge>();

        public GraphAttr Attr { get; } = new GraphAttr();

        public IEnumerable<Node> Nodes
        {
            get { return _nodes; }
        }

        public IEnumerable<Edge> Edges
        {
            get { return _edges; }
        }

        /// <summary>
        /// Adds a node with that id, or returns the one that has it.
        /// </summary>
        public Node AddNode(string nodeId)
        {
            Node node = FindNode(nodeId);
            if (node == null)
            {
                node = new Node(nodeId);
                _nodes.Add(node);
                _nodesById.Add(nodeId, node);
            }
            return node;
        }

        public Node FindNode(string nodeId)
        {
            Node node;
            return _nodesById.TryGetValue(nodeId, out node) ? node : null;
        }

        /// <summary>
        /// Adds an edge from source to target; nodes that are missing are added.
        /// </summary>
        public Edge AddEdge(string source, string target)
        {
            AddNode(source);
            AddNode(target);
            Edge edge = new Edge(source, target);
            _edges.Add(edge);
            return edge;
        }
    }
}
