/*
 * Serializes request and reply exchanges with one node over a single IConnection. Callers enqueue
 * a ComRequest and block on its Done signal. A single background thread takes requests in FIFO
 * order, sends each request's bytes, reads one reply into its ResponseData, then sets Done. The
 * queue and the request objects are the only state that callers and the thread share.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Collections.Concurrent;
using CydaLor.Connection;

namespace CydaLor.CommService
{
    public class ComService
    {
        /// <summary>
        /// Only the service thread calls Send and Receive on it, so exchanges never overlap.
        /// </summary>
        private readonly IConnection NodeConnection;
        private readonly ConcurrentQueue<ComRequest> reqQueue = new ConcurrentQueue<ComRequest>();
        private readonly Thread SvcThread;

        // -------
        public ComService(IConnection nodeConnection)
        {
            // create cyllic thread that sends ComRequests in queue to Node
            NodeConnection = nodeConnection;
            SvcThread = new Thread(DoNodeCommunication)
            {
                Name = "GartaroCommService",
                IsBackground = true // do not stay alive when app terminates
            };
            // Passes the instance as the thread argument, because the static worker gets the
            // service back by casting it.
            SvcThread.Start(this);
        }

        // -------
        public void SendRequest(ComRequest request, int millisecondsTimeout)
        {
            reqQueue.Enqueue(request);
            // Returns when Done is set or the timeout runs out. After a timeout the request stays
            // queued and may still be sent and answered later.
            request.Done.Wait(millisecondsTimeout); // wait until comm thread has handled the request, at most the response time
        }

        // -------
        private static void DoNodeCommunication(object comSvc)
        {
            ComService svc;
            try
            {
                svc = (ComService)comSvc;
            }
            catch (InvalidCastException)
            {
                // Ends the thread without a trace if the argument is not a ComService.
                return;
            }

            Trace.WriteLine("Start COMM Service " + svc.NodeConnection.Id());
            while (true)
            {
                // wait for one out-communication element
                if (svc.reqQueue.TryDequeue(out ComRequest request))
                {
                    try
                    {
                        svc.NodeConnection.Send(request.RequestData.ToArray());

                        // Uses a fresh 4096-byte buffer for each reply. Receive takes it by ref
                        // and returns the number of valid bytes, and only that many are copied.
                        var inData = new byte[4096];
                        int cntBytes = svc.NodeConnection.Receive(ref inData);

                        // A count of zero or less leaves ResponseData unchanged.
                        if (cntBytes > 0)
                        {
                            request.ResponseData.Write(inData, 0, cntBytes);
                        }
                    }
                    // -------
                    catch (ConnectionException cx)
                    {
                        Trace.WriteLine("Communication thread " + svc.NodeConnection.Id() + ": connection exception " + cx.Message);
                    }
                    // -------
                    catch (System.IO.IOException ix)
                    {
                        Trace.WriteLine("Communication thread " + svc.NodeConnection.Id() + ": IO exception " + ix.Message);
                    }
                    finally
                    {
                        // Set in finally so the waiting caller is released even after a connection
                        // or IO exception.
                        request.Done.Set();
                    }
                }
                else
                {
                    // Polls every 5 ms while the queue is empty, instead of spinning.
                    Thread.Sleep(5);
                }
            }
        }
    }
}
