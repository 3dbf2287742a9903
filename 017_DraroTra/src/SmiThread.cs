/*
 * Runs a background loop that sends queued requests over a CydaLor.GartaroNode, waits for their
 * responses and forwards notifications to an event handler. Callers add jobs through AddJob. The
 * loop dequeues at most one job per pass, sends it, and keeps it in a local running list until a
 * response with the same identity arrives. Start replaces any earlier loop and Terminate stops it.
 * Notifications are only drained on passes when no running job is still waiting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DraroTra
{
    internal class SmiThread
    {
        /// <summary>
        /// Requests longer than this many bytes go straight to the blob path instead of an SDO
        /// write.
        /// </summary>
        private const int maxBytesSmallRequest = 128;

        private CydaLor.GartaroNode m_ConnectionHandler;
        private Thread m_thread;

        private readonly ManualResetEventSlim m_termSignal;
        private readonly SmiJobList m_newJobs;
        private readonly DraroTra.Interfaces.IEventInterface m_eventHandler;

        public SmiThread(DraroTra.Interfaces.IEventInterface eventHandler = null)
        {
            m_termSignal = new ManualResetEventSlim(false);
            m_newJobs = new SmiJobList();
            m_eventHandler = eventHandler;
        }

        /// <summary>
        /// Stops and joins any earlier loop before the signal is reset, so the old thread still
        /// sees the set signal and exits.
        /// </summary>
        public void Start(CydaLor.GartaroNode gartaroNode)
        {
            Terminate();
            m_termSignal.Reset();
            m_ConnectionHandler = gartaroNode;
            m_thread = new Thread(ThreadProc)
            {
                Name = "SmiThread",
                IsBackground = true
            };
            m_thread.Start();
        }

        public void Terminate()
        {
            m_termSignal.Set();
            // Skips the join when called from the worker itself, because a thread joining itself
            // would block forever.
            if (m_thread != null && m_thread != Thread.CurrentThread)
            {
                m_thread.Join();
            }
        }

        public void AddJob(SmiJob job)
        {
            m_newJobs.Enqueue(job);
        }

        private void HandleEvents()
        {
            while (m_ConnectionHandler.NotificationEvents.TryDequeue(out var gartaroNotification))
            {
                Trace.WriteLine($"Event {gartaroNotification.EventId:X04}: {gartaroNotification.ParamA:X04} - {gartaroNotification.ParamB:X04} - {gartaroNotification.ParamC:X04}");
                var evvaraEvent = new IoLinkEvent(gartaroNotification);
                m_eventHandler.EventOccured(evvaraEvent.GetPort(), evvaraEvent.GetIoLinkEvent());
            }
        }

        /// <summary>
        /// A 200-byte request skips the SDO write and goes to BlobWrite at 0x4000. A small request
        /// tries SdoWrite at 0x4002 first and falls back to the blob only when the object does not
        /// exist. Any other SDO error returns false, and the job is then not tracked.
        /// </summary>
        private bool SendSmiRequest(SmiJob reqJob)
        {
            var ret = false;
            var request = reqJob.Request.GetBytes();
            var tryLargeSmi = request.Length > maxBytesSmallRequest;
            if (!tryLargeSmi)
            {
                try
                {
                    m_ConnectionHandler.SdoWrite(0x4002, 1, request);
                    ret = true;
                }
                catch (CydaLor.Frame.SdoErrorException ex)
                {
                    // 0x06020000    Object does not exist in the object dictionary.
                    tryLargeSmi = ex.ErrorCode == CydaLor.Frame.GartaroErrorCode.AMAERR_OBJ_NOT_EXIST;
                }
            }
            if (tryLargeSmi)
            {
                m_ConnectionHandler.BlobWrite(0x4000, request);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Reads from 0x4003 first. If that object does not exist, or the reply parses as a
        /// large-SMI message, the response is reread with BlobRead at 0x4001 and parsed again.
        /// Returns false for an empty response, or when parsing throws IndexOutOfRangeException,
        /// for example on data too short for the fields a message type reads.
        /// </summary>
        private bool ReceiveSmiResponse(out SmiMessage respMsg)
        {
            respMsg = null;
            var ret = false;

            try
            {
                var response = new byte[] { };

                var tryLargeSmi = false;
                try
                {
                    response = m_ConnectionHandler.SdoReadBytes(0x4003, 1);

                    if (response.Length > 0)
                    {
                        respMsg = SmiMessageFactory.GetMessage(response);
                        tryLargeSmi = respMsg is SmiMessageLargeSmi;
                    }
                }
                catch (CydaLor.Frame.SdoErrorException ex)
                {
                    // 0x06020000    Object does not exist in the object dictionary.
                    tryLargeSmi = ex.ErrorCode == CydaLor.Frame.GartaroErrorCode.AMAERR_OBJ_NOT_EXIST;
                }

                if (tryLargeSmi)
                    response = m_ConnectionHandler.BlobRead(0x4001);

                if (response.Length > 0)
                {
                    respMsg = SmiMessageFactory.GetMessage(response);
                    ret = true;
                }
                else
                {
                    Trace.WriteLine("received empty response");
                }
            }
            catch (IndexOutOfRangeException)
            {
            }

            return ret;
        }

        public void ThreadProc()
        {
            var runningJobs = new List<SmiJob>();

            // The identity check also ends a loop whose thread is no longer the one stored in
            // m_thread.
            while (!m_termSignal.IsSet && m_thread == Thread.CurrentThread)
            {
                try
                {
                    if (m_newJobs.TryDequeue(out var reqJob))
                    {
                        if (!m_ConnectionHandler.ClientConnection.Connected())
                            throw new CydaLor.ResponseTimeoutException(); // the connection is gone: communication lost
                        var reqSuccess = SendSmiRequest(reqJob);

                        if (reqSuccess)
                        {
                            runningJobs.Add(reqJob);
                        }
                    }

                    // Reads at most one response per pass and completes every running job whose
                    // identity matches it. Completed jobs stay in the list until none is left
                    // waiting.
                    if (runningJobs.Exists(job => !job.IsDone))
                    {
                        if (ReceiveSmiResponse(out var response))
                        {
                            var id = response.GetJobIdentity(false);
                            runningJobs.FindAll(job => job.Identity == id).ForEach(job => job.Done(response));
                        }
                    }
                    else
                    {
                        // Runs only when nothing is waiting, so notifications and the 5 ms pause
                        // never delay a pending response.
                        runningJobs.Clear();
                        HandleEvents();
                        Thread.Sleep(5); //wait short before next run
                    }
                }
                catch (CydaLor.ResponseTimeoutException)
                {
                    // A lost connection drops both queued and running jobs before it is reported.
                    // Other exceptions are only traced, and the loop continues.
                    m_newJobs.Clear();
                    runningJobs.Clear();
                    Trace.WriteLine("SMI thread  ResponseTimeoutException => Communication lost");
                    m_eventHandler.CommLost();
                }
                catch (CydaLor.GartaroException ex)
                {
                    Trace.WriteLine("SMI thread GartaroException " + ex.Message);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("SMI receiveException " + ex.Message + " " + ex.StackTrace);
                }
            }
        }
    }
}
