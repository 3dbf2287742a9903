using System.Collections;
using System.Collections.Generic;

namespace CydaLor
{
    /// <summary>
    /// The submodules of a node, each as a GartaroNode on the node's connection (submodule ID = index in the
    /// submodule list 0x2040..0x2045, 1 based). A device without submodule list holds only the node itself.
    /// The list is read from the device when it is first used; Refresh reads it again.
    /// </summary>
    public class SubModuleList : IReadOnlyList<GartaroNode>
    {
        private readonly GartaroNode node;
        private List<GartaroNode> subModules;

        public SubModuleList(GartaroNode node)
        {
            this.node = node;
        }

        public int Count => Nodes.Count;

        public GartaroNode this[int index] => Nodes[index];

        public IEnumerator<GartaroNode> GetEnumerator()
        {
            return Nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Reads the submodule list from the device again
        /// </summary>
        public void Refresh()
        {
            var list = new List<GartaroNode>();
            try
            {
                var count = node.GetSubmoduleCount();
                for (byte id = 1; id <= count && id != 0; id++)
                {
                    list.Add(new GartaroNode(node.ClientConnection, id, node.ComSvc));
                }
            }
            catch (SubmodulelistNotSupportedException)
            {
                list.Add(node);
            }
            subModules = list;
        }

        private List<GartaroNode> Nodes
        {
            get
            {
                if (subModules == null)
                {
                    Refresh();
                }
                return subModules;
            }
        }
    }
}
