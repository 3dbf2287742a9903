using System;

namespace CydaLor
{
    /// <summary>
    /// Base of all errors raised by the GARTARO client
    /// </summary>
    public class GartaroException : Exception
    {
        public GartaroException()
        {
        }

        public GartaroException(string message) : base(message)
        {
        }

        public GartaroException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// The requested node (slot) does not exist on the device
    /// </summary>
    public class InvalidNodeException : GartaroException
    {
        public InvalidNodeException(string message) : base(message)
        {
        }

        public InvalidNodeException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
