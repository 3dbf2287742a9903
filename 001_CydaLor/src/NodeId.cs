using CydaLor.Connection;

namespace CydaLor
{
    /// <summary>
    /// Identifies a node by its connection and its submodule ID
    /// </summary>
    public class NodeId
    {
        private readonly IConnection connection;
        private readonly byte subModuleId;

        public NodeId(IConnection connection, byte subModuleId)
        {
            this.connection = connection;
            this.subModuleId = subModuleId;
        }

        /// <summary>
        /// Text form "ip:port/submodule"
        /// </summary>
        public string Id()
        {
            return $"{connection.Id()}/{subModuleId}";
        }
    }
}
