namespace CydaLor.Frame
{
    /// <summary>
    /// A received frame does not follow the GARTARO frame layout
    /// </summary>
    public class MalformedFrameException : GartaroException
    {
        public MalformedFrameException() : this("Malformed GARTARO frame")
        {
        }

        public MalformedFrameException(string message) : base(message)
        {
        }
    }
}
