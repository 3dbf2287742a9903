/*
 * Draws an MSAGL graph of menu references around one menu. It can show either the menus this menu
 * reveals through nested menu references, or the menus that reference it. The constructor picks a
 * builder from the graph type, and that builder stores its result in _graph. The Loaded handler
 * then hands _graph to a new GraphViewer, so the graph is always built before it is shown. Nodes
 * are labelled by menu id, drawn as boxes and laid out left to right.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using SolvoTra.IODD_Editor.ViewModels;
using LayerDirection = Microsoft.Msagl.Drawing.LayerDirection;
using Shape = Microsoft.Msagl.Drawing.Shape;

namespace SolvoTra.IODD_Editor.Views
{
    public partial class MenuDependencyGraphWindow : Window
    {
        public MenuViewModel_t Menu { get; }
        public Classes.IOLinkMenuCollection_t MenuCollection { get; }
        /// <summary>
        /// Starts as an empty graph, and that empty graph is what gets shown if the graph type
        /// matches neither enum value.
        /// </summary>
        private Graph _graph = new Graph();

        public MenuDependencyGraphWindow(MenuViewModel_t menu, Classes.IOLinkMenuCollection_t menuCollection, MenuGraphType graphType)
        {
            Menu = menu;
            MenuCollection = menuCollection;

            InitializeComponent();

            if (graphType == MenuGraphType.Reveal)
                CreateRevealGraph();
            else if (graphType == MenuGraphType.Dependency)
                CreateReferenceGraph();

            Loaded += MainWindow_Loaded;
        }

        private void CreateRevealGraph()
        {
            Graph graph = new Graph();
            graph.Attr.LayerDirection = LayerDirection.LR;
            graph.AddNode(Menu.MenuModel.MenuId);
            graph.FindNode(Menu.MenuModel.MenuId).Attr.Shape = Shape.Box;

            // Only entries that are IOLinkMenuRef_t get an edge and an expansion; other kinds of
            // reference are skipped.
            foreach (var item in Menu.ReferenceCollection)
            {
                if(item is Classes.IOLinkMenuRef_t menu)
                {
                    graph.AddEdge(Menu.MenuModel.MenuId, menu.MenuId);
                    graph.FindNode(menu.MenuId).Attr.Shape = Shape.Box;
                    InsertChilds(graph, menu.MenuId, menu, MenuCollection);
                }
            }

            _graph = graph;
        }

        private void CreateReferenceGraph()
        {
            Graph graph = new Graph();
            graph.Attr.LayerDirection = LayerDirection.LR;

            // Collects every menu whose MenuRefCollection lists this menu's id; each gets an edge
            // pointing at this menu, and when there are none the graph holds only this menu's
            // node.
            var menuReferences = MenuCollection.Items.FindAll(x => x.MenuRefCollection.Exists(y => y.MenuId.Equals(Menu.MenuModel.MenuId)));
            graph.AddNode(Menu.MenuModel.MenuId);
            graph.FindNode(Menu.MenuModel.MenuId).Attr.Shape = Shape.Box;

            if(menuReferences.Count > 0)
            {
                foreach (var menu in menuReferences)
                {
                    graph.AddNode(menu.MenuId);
                    graph.FindNode(menu.MenuId).Attr.Shape = Shape.Box;
                    graph.AddEdge(menu.MenuId, Menu.MenuModel.MenuId);
                }
            }

            _graph = graph;
        }

        /// <summary>
        /// Adds an edge from rootNodeId to each reference of the menu that menuRef points to,
        /// looked up by id; an id missing from menuCollection adds nothing. A target that is
        /// already a node gets only the edge, which stops cycles: if A references B and B
        /// references C and A, B gets edges to C (C is then expanded) and to A, but A is not
        /// expanded again.
        /// </summary>
        private void InsertChilds(Graph graph, string rootNodeId, Classes.IOLinkMenuRef_t menuRef, Classes.IOLinkMenuCollection_t menuCollection)
        {
            var menu = menuCollection.Items.Find(x => x.MenuId == menuRef.MenuId);
            if (menu != null)
            {
                foreach (var refItem in menu.MenuRefCollection)
                {
                    var node = graph.FindNode(refItem.MenuId);
                    if(node != null)
                    {
                        graph.AddEdge(rootNodeId, refItem.MenuId);
                        node.Attr.Shape = Shape.Box;
                    }
                    else
                    {
                        // AddEdge creates the missing target node, so the FindNode that follows
                        // finds it.
                        graph.AddEdge(rootNodeId, refItem.MenuId);
                        graph.FindNode(refItem.MenuId).Attr.Shape = Shape.Box;
                        InsertChilds(graph, refItem.MenuId, refItem, menuCollection);
                    }
                }
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DockPanel graphDockPanel = new DockPanel();
            // Clearing GridGraph leaves the new panel holding the viewer as its only child.
            GridGraph.Children.Clear();            
            GridGraph.Children.Add(graphDockPanel);

            var viewer = new GraphViewer();
            viewer.BindToPanel(graphDockPanel);
            viewer.Graph = _graph;
        }

        public enum MenuGraphType
        {
            Dependency = 0,
            Reveal = 1
        }
    }
}
