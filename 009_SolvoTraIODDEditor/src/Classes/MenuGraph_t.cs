using System.Collections.Generic;
using System.Linq;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// The graph of the menus a menu reaches through its menu references (edges point to the referenced menu).
    /// </summary>
    public sealed class MenuGraph_t
    {
        private readonly Dictionary<string, List<string>> _edges = new Dictionary<string, List<string>>();

        /// <summary>
        /// The id of the menu the graph starts at.
        /// </summary>
        public string Name { get; }

        private MenuGraph_t(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Builds the graph of the menus reachable from the menu; references to unknown menus are left out.
        /// </summary>
        public static MenuGraph_t CreateGraph(IOLinkMenu_t menu, IOLinkMenuCollection_t menuCollection)
        {
            MenuGraph_t graph = new MenuGraph_t(menu.MenuId);
            Stack<IOLinkMenu_t> open = new Stack<IOLinkMenu_t>();
            open.Push(menu);
            while (open.Count > 0)
            {
                IOLinkMenu_t current = open.Pop();
                if (graph._edges.ContainsKey(current.MenuId))
                {
                    continue;
                }

                List<string> targets = new List<string>();
                graph._edges.Add(current.MenuId, targets);
                foreach (IOLinkMenuRef_t menuRef in current.MenuRefCollection)
                {
                    IOLinkMenu_t target = menuCollection.GetMenu(menuRef.MenuId);
                    if (target != null)
                    {
                        targets.Add(target.MenuId);
                        open.Push(target);
                    }
                }
            }
            return graph;
        }

        /// <summary>
        /// True when every menu of the graph is reached exactly once (no menu referenced twice, no cycle).
        /// </summary>
        public bool IsTree()
        {
            List<string> targets = _edges.Values.SelectMany(x => x).ToList();
            return !targets.Contains(Name) && targets.Count == targets.Distinct().Count();
        }

        /// <summary>
        /// The number of menu levels below the start menu (0 when it references no menu); for a tree.
        /// </summary>
        public int MaxDepth()
        {
            return Depth(Name, new HashSet<string>());
        }

        private int Depth(string menuId, HashSet<string> path)
        {
            if (!path.Add(menuId))
            {
                return 0;
            }
            int depth = _edges[menuId].Select(x => Depth(x, path) + 1).DefaultIfEmpty(0).Max();
            path.Remove(menuId);
            return depth;
        }

        /// <summary>
        /// Finds a cycle of menu references: the id of the menu whose reference leads back to a menu above it;
        /// an empty string when the references form no cycle.
        /// </summary>
        public static string FindCrossReference(MenuGraph_t graph)
        {
            return graph.FindCycle(graph.Name, new HashSet<string>(), new HashSet<string>()) ?? string.Empty;
        }

        private string FindCycle(string menuId, HashSet<string> path, HashSet<string> done)
        {
            if (done.Contains(menuId))
            {
                return null;
            }

            path.Add(menuId);
            foreach (string target in _edges[menuId])
            {
                string found = path.Contains(target) ? menuId : FindCycle(target, path, done);
                if (found != null)
                {
                    return found;
                }
            }
            path.Remove(menuId);
            done.Add(menuId);
            return null;
        }
    }
}
