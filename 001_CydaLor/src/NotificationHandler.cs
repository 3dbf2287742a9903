using System.Diagnostics;
using System.Threading;
using CydaLor.Internal;

namespace CydaLor
{
    /// <summary>
    /// Fetches the notifications of a node: it reads the notification object (0x2001 sub 1, one notification of
    /// EventId, ParamA, ParamB, ParamC per read, empty when none is pending) every WaitTimeout milliseconds and
    /// at once when a response carried the Notify bit, and queues them in the node's NotificationEvents.
    /// </summary>
    internal class NotificationHandler
    {
        private const byte SubIdxNext = 1;
        private const int NotificationLength = 8;

        private readonly GartaroNode node;
        private readonly AutoResetEvent notifySignal = new AutoResetEvent(false);
        private readonly object threadLock = new object();
        private Thread pollThread;
        private volatile bool stop;

        /// <summary>
        /// Polling interval in milliseconds
        /// </summary>
        public int WaitTimeout { get; set; } = 1000;

        public NotificationHandler(GartaroNode node)
        {
            this.node = node;
            node.OnNotificationEvent += () => notifySignal.Set();
        }

        public void StartPolling()
        {
            lock (threadLock)
            {
                if (pollThread != null)
                {
                    return;
                }
                stop = false;
                pollThread = new Thread(Poll) { Name = "GartaroNotification " + node.Id.Id(), IsBackground = true };
                pollThread.Start();
            }
        }

        public void StopPolling()
        {
            Thread thread;
            lock (threadLock)
            {
                thread = pollThread;
                pollThread = null;
                stop = true;
            }
            if (thread != null && thread != Thread.CurrentThread)
            {
                notifySignal.Set();
                thread.Join();
            }
        }

        private void Poll()
        {
            while (!stop)
            {
                notifySignal.WaitOne(WaitTimeout);
                try
                {
                    while (!stop && node.Connected() && FetchNotification())
                    {
                    }
                }
                catch (GartaroException e)
                {
                    Trace.WriteLine("NotificationHandler " + node.Id.Id() + ": " + e.Message);
                }
            }
        }

        private bool FetchNotification()
        {
            var data = node.SdoReadBytes(GartaroStdObjects.NOTIFY, SubIdxNext);
            if (data.Length < NotificationLength)
            {
                return false;
            }
            var reader = new GartaroFrameReader(new System.IO.MemoryStream(data));
            node.NotificationEvents.Enqueue(new GartaroNotification(reader.ReadUInt16(), reader.ReadUInt16(),
                reader.ReadUInt16(), reader.ReadUInt16()));
            return true;
        }
    }
}
