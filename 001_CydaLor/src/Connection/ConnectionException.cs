using System;

namespace CydaLor.Connection
{
    /// <summary>
    /// The connection to the device could not be opened or used
    /// </summary>
    public class ConnectionException : GartaroException
    {
        public ConnectionException(string message) : base(message)
        {
        }

        public ConnectionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
