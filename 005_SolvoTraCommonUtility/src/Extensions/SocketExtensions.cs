/*
 * Turns on TCP keep-alive for a socket and passes the delay before the first probe and the probe
 * interval to the socket through an I/O control call. It returns false when either call raises a
 * SocketException. Other exception types are not caught.
 */
using System.Net.Sockets;
using SolvoTra.Common.Utility.Builders;
using SolvoTra.Common.Utility.Types;

namespace SolvoTra.Common.Utility.Extensions
{
    public static class SocketExtensions
    {
        public static bool SetKeepAlive(this Socket socket, uint time, uint interval)
        {
            try
            {
                // The three values go into the buffer in little-endian order, the layout the
                // KeepAliveValues control code reads. A zero time or zero interval makes the first
                // value 0, which switches the per-socket keep-alive settings off.
                byte[] inOptionValues = new ByteArrayBuilder_t(Endianness.LITTLE)
                    .AddUInt(time == 0 || interval == 0 ? 0 : (uint)1)  // turn keep-alive on or off
                    .AddUInt(time)                                      // amount of time without activity before sending a keep-alive message
                    .AddUInt(interval)                                  // interval between the keep-alive messages
                    .Build();

                byte[] outOptionValues = new ByteArrayBuilder_t(Endianness.BIG)
                    .AddUInt(0)
                    .Build();

                // The keep-alive option is set to true before the control call, even when the
                // values passed below switch keep-alive off.
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                socket.IOControl(IOControlCode.KeepAliveValues, inOptionValues, outOptionValues);
            }
            catch (SocketException)
            {
                return false;
            }
            return true;
        }
    }
}
