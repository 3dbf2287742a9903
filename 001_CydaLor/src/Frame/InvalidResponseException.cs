/*
 * Exception for a reply frame that does not fit the request; the default message says so.
 */
namespace CydaLor.Frame
{
    public class InvalidResponseException : GartaroException
    {
        public InvalidResponseException() : this("Got an unexpected response frame")
        {
        }

        public InvalidResponseException(string message) : base(message)
        {
        }
    }
}
