// Stand-in for MSAGL's WPF GraphViewer (Microsoft.Msagl.WpfGraphControl is not available here): shows
// the graph in the panel it is bound to, each node in the layer of its longest path from a root, edges
// as straight lines. No layout engine and no edge routing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Msagl.Drawing;

namespace Microsoft.Msagl.WpfGraphControl
{
    public class GraphViewer
    {
        private const double NodeWidth = 150, NodeHeight = 30, LayerGap = 60, NodeGap = 15;

        private readonly Canvas _canvas = new Canvas { Margin = new Thickness(10) };
        private Graph _graph;

        public Graph Graph
        {
            get { return _graph; }
            set
            {
                _graph = value;
                Draw();
            }
        }

        public void BindToPanel(Panel panel)
        {
            // Only scroll bars move the view here, while MSAGL's viewer also zooms and pans with
            // the mouse.
            panel.Children.Add(new ScrollViewer { Content = _canvas, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Draw();
        }

        private void Draw()
        {
            _canvas.Children.Clear();
            if (_graph == null)
            {
                return;
            }

            List<Node> nodes = _graph.Nodes.ToList();
            Dictionary<string, int> layer = nodes.ToDictionary(n => n.Id, n => 0);
            // longest path from a root; a cycle stops growing once a layer reaches the node count
            for (bool changed = true; changed;)
            {
                changed = false;
                foreach (Edge edge in _graph.Edges.Where(e => e.Source != e.Target))
                {
                    int candidate = layer[edge.Source] + 1;
                    if (candidate > layer[edge.Target] && candidate < nodes.Count)
                    {
                        layer[edge.Target] = candidate;
                        changed = true;
                    }
                }
            }

            Dictionary<int, int> used = new Dictionary<int, int>();
            Dictionary<string, Rect> boxes = new Dictionary<string, Rect>();
            foreach (Node node in nodes)
            {
                int l = layer[node.Id];
                int row;
                used.TryGetValue(l, out row);
                used[l] = row + 1;
                // layers from left to right (LayerDirection.LR, the one direction the editor sets)
                boxes[node.Id] = new Rect(l * (NodeWidth + LayerGap), row * (NodeHeight + NodeGap), NodeWidth, NodeHeight);
            }

            foreach (Edge edge in _graph.Edges)
            {
                Point from = Center(boxes[edge.Source]), to = Center(boxes[edge.Target]);
                // Edges run as lines from center to center with no arrowhead, unlike MSAGL, which
                // by default ends each edge with an arrowhead at its target.
                _canvas.Children.Add(new Line { X1 = from.X, Y1 = from.Y, X2 = to.X, Y2 = to.Y, Stroke = Brushes.DimGray, StrokeThickness = 1 });
            }
            foreach (Node node in nodes)
            {
                Rect box = boxes[node.Id];
                // Every node is a plain bordered box whatever its Attr.Shape says, whereas MSAGL
                // draws the shape that the node's attributes name.
                Border border = new Border
                {
                    Width = box.Width,
                    Height = box.Height,
                    Background = Brushes.White,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1),
                    ToolTip = node.Id,
                    Child = new TextBlock { Text = node.Id, TextTrimming = TextTrimming.CharacterEllipsis, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 4, 0) },
                };
                Canvas.SetLeft(border, box.X);
                Canvas.SetTop(border, box.Y);
                _canvas.Children.Add(border);
            }
            _canvas.Width = boxes.Values.Select(b => b.Right).DefaultIfEmpty(0).Max();
            _canvas.Height = boxes.Values.Select(b => b.Bottom).DefaultIfEmpty(0).Max();
        }

        private static Point Center(Rect box)
        {
            return new Point(box.X + box.Width / 2, box.Y + box.Height / 2);
        }
    }
}
