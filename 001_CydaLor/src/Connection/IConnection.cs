/*
 * Link contract: connect with a timeout, send bytes, receive into a ref buffer, report an id.
 */
namespace CydaLor.Connection
{
    // -------
    public interface IConnection
    {
        void Connect(int millisecondsConnectTimeout = 1000);
        bool Connected();
        void Close();
        void Send(in byte[] data);
        int  Receive(ref byte[] data);
        string Id();
    }
}
