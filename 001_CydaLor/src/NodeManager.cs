using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using CydaLor.CommService;
using CydaLor.Connection;

namespace CydaLor
{
    /// <summary>
    /// Hands out the nodes of GARTARO devices: one TCP connection and one communication service per device
    /// (ip and port), shared by the nodes of its slots; one node per slot (0 = head node, n = submodule n).
    /// </summary>
    public static class NodeManager
    {
        private class Device
        {
            internal ConnectionTcp Connection;
            internal ComService ComSvc;
            internal readonly Dictionary<byte, GartaroNode> Nodes = new Dictionary<byte, GartaroNode>();
        }

        private static readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
        private static readonly object sync = new object();

        /// <summary>
        /// Connects to the device (if not yet connected) and returns the connected node of the slot
        /// </summary>
        /// <param name="ip">IP address of the device</param>
        /// <param name="port">TCP port of the device</param>
        /// <param name="millisecondsTimeout">timeout used for connection setup</param>
        /// <param name="slot">0 for the head node, else the submodule (slot) number</param>
        /// <exception cref="ConnectionException">the device is not reachable</exception>
        /// <exception cref="InvalidNodeException">the device has no submodule in this slot</exception>
        public static GartaroNode CreateGartaroNodeTcp(IPAddress ip, int port, int millisecondsTimeout, byte slot)
        {
            lock (sync)
            {
                var key = new IPEndPoint(ip, port).ToString();
                if (!devices.TryGetValue(key, out var device))
                {
                    device = new Device { Connection = new ConnectionTcp(ip, port) };
                    device.ComSvc = new ComService(device.Connection);
                    devices.Add(key, device);
                }

                if (device.Nodes.TryGetValue(slot, out var node))
                {
                    if (node.Connected())
                    {
                        return node;
                    }
                    node.Disconnect();
                    device.Nodes.Remove(slot);
                }

                node = new GartaroNode(device.Connection, slot, device.ComSvc);
                try
                {
                    node.Connect(millisecondsTimeout);
                    if (slot != GartaroNode.SubmodIdHeadNode)
                    {
                        CheckSlot(new GartaroNode(device.Connection, GartaroNode.SubmodIdHeadNode, device.ComSvc), slot);
                    }
                }
                catch (GartaroException)
                {
                    node.Disconnect(device.Nodes.Count == 0);
                    throw;
                }
                device.Nodes[slot] = node;
                Trace.WriteLine("NodeManager created " + node.Id.Id());
                return node;
            }
        }

        /// <summary>
        /// Disconnects the node; the connection is closed with the last node of its device
        /// </summary>
        public static void Disconnect(GartaroNode node)
        {
            if (node == null)
            {
                return;
            }
            lock (sync)
            {
                foreach (var device in devices.Values)
                {
                    if (device.Nodes.TryGetValue(node.SubModuleID, out var known) && known == node)
                    {
                        device.Nodes.Remove(node.SubModuleID);
                        node.Disconnect(device.Nodes.Count == 0);
                        return;
                    }
                }
                node.Disconnect();
            }
        }

        private static void CheckSlot(GartaroNode headNode, byte slot)
        {
            byte count;
            try
            {
                count = headNode.GetSubmoduleCount();
            }
            catch (SubmodulelistNotSupportedException e)
            {
                throw new InvalidNodeException($"Device {headNode.ClientConnection.Id()} has no submodules (slot {slot})", e);
            }
            if (slot > count)
            {
                throw new InvalidNodeException($"Device {headNode.ClientConnection.Id()} has no submodule in slot {slot} (submodules: {count})");
            }
        }
    }
}
