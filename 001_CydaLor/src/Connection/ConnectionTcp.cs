/*
 * Wraps a TcpClient as an IConnection to one IP address and port, by default 16717. Connect first
 * pings the host and opens the TCP socket only when the ping succeeds; any failure, including a
 * failed ping, surfaces as a ConnectionException. Send and Receive act only while Connected() is
 * true and otherwise do nothing, so callers must connect first and treat a 0 from Receive as
 * either no connection or end of stream.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Diagnostics;

namespace CydaLor.Connection
{
    public class ConnectionTcp : IConnection
    {
        /// <summary>
        /// default TCP port for GARTARO client
        /// </summary>
        public const int DEFAULT_TCP_PORT = 16717;
        private IPAddress Ip { get; set; }
        private int Port { get; set; }
        private TcpClient TcpClient { get; set; }

        public string Id()
        {
            // Address and port joined by a colon; used in every trace line and exception message
            // of this class.
            return String.Format("{0}:{1}", Ip, Port);
        }

        public ConnectionTcp(IPAddress ip, int port = DEFAULT_TCP_PORT)
        {
            Ip = ip;
            Port = port;
            TcpClient = null;
        }

        public void Connect(System.Int32 millisecondsConnectTimeout)
        {
            Trace.WriteLine("ConnectionTcp.Connect " + Id());
            // Calling Connect on a live connection is a no-op, so it can be called before every
            // use.
            if (TcpClient != null && TcpClient.Connected)
            {
                Trace.WriteLine("ConnectionTcp.Connect already connected");
                return;
            }
            try
            {
                // The timeout bounds only the ping, while TcpClient.Connect below uses the
                // socket's own timeout. The "not up" exception thrown below is caught by the
                // handler here and rethrown as the inner exception of a "Connect failure" one.
                if (IsHostUp(Ip, millisecondsConnectTimeout))
                {
                    Trace.WriteLine("ConnectionTcp.Connect Host Is Up " + Id());
                    TcpClient = new TcpClient();
                    TcpClient.Connect(Ip, Port);
                }
                else
                {
                    Trace.WriteLine("ConnectionTcp.Connect Host Is Not Up " + Id());
                    throw new ConnectionException("Host " + Id() + " not up");
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("ConnectionTcp.Connect {0} Error {1} {2} {3}", Id(), e, e.Message, e.StackTrace));
                throw new ConnectionException("Connect failure " + Id(), e);
            }
        }

        public bool Connected()
        {
            return TcpClient != null && TcpClient.Connected;
        }

        public void Close()
        {
            if (Connected())
            {
                // Close(500) lets the stream wait up to 500 ms to send pending data before the
                // client is closed.
                TcpClient.GetStream().Close(500);
                TcpClient.Close();
            }
        }

        public void Send(in byte[] data)
        {
            if (!Connected()) return;
            try
            {
                TcpClient.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception e)
            {
                throw new ConnectionException("Write to " + Id() + " failed!", e);
            }
        }

        public int Receive(ref byte[] data)
        {
            if (!Connected()) return 0;
            try
            {
                // Reads at most data.Length bytes; the count returned may be smaller, and 0 means
                // the peer closed the stream.
                return TcpClient.GetStream().Read(data, 0, data.Length);
            }
            catch (Exception e)
            {
                throw new ConnectionException("Receive from " + Id() + " failed", e);
            }
        }

        private bool IsHostUp(IPAddress ip, int timeout)
        {
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;

            string data = "gartaroConnect";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            PingReply reply = pingSender.Send(ip, timeout, buffer, options);

            return (reply.Status == IPStatus.Success);
        }

        /// <summary>
        /// Explicit IConnection member that forwards to the public Send.
        /// </summary>
        void IConnection.Send(in byte[] data)
        {
            Send(in data);
        }
    }
}
