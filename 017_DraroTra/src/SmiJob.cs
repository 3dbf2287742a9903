/*
 * Pairs a request message with a one-shot signal, so one thread can wait in WaitDone while
 * another, having matched a reply by client id, port and service, stores the reply and calls Done.
 * The signal is never reset, so a job completes once. Response stays null if Done is called
 * without a message.
 */
using System.Threading;

namespace DraroTra
{
    public class SmiJob
    {
        private readonly byte m_clientId;
        private readonly byte m_port;
        private readonly SmiService m_service;
        private readonly SmiMessage m_request;
        private SmiMessage m_response;

        private readonly ManualResetEventSlim m_waitEvent;

        public SmiMessage Request
        {
            get { return m_request; }
        }

        public SmiMessage Response
        {
            get { return m_response; }
        }

        public SmiJobIdentity Identity
        {
            // A new identity is built on each read from the three values fixed in the constructor.
            get { return new SmiJobIdentity(m_clientId, m_port, m_service); }
        }

        public bool IsDone
        {
            get { return m_waitEvent.IsSet; }
        }

        public SmiJob(SmiMessage request)
        {
            // The service is derived from the request's block ids as seen from the request side.
            SmiJobIdentity identity = request.GetJobIdentity(true);

            m_clientId = identity.ClientId;
            m_port = identity.PortNumber;
            m_service = identity.Service;

            m_request = request;

            m_waitEvent = new ManualResetEventSlim(false);
        }

        public SmiJob(SmiService service, SmiMessage request)
        {
            m_clientId = request.ClientId;
            m_port = request.PortNumber;
            m_service = service;

            m_request = request;

            m_waitEvent = new ManualResetEventSlim(false);
        }

        public SmiJob(byte clientId, byte port, SmiService service, SmiMessage request)
        {
            m_clientId = clientId;
            m_port = port;
            m_service = service;
            m_request = request;

            m_waitEvent = new ManualResetEventSlim(false);
        }
        public bool WaitDone(int milliseconds)
        {
            // Returns false if the time runs out before Done is called. Returns true once the job
            // is done, at once if it already was.
            return m_waitEvent.Wait(milliseconds);
        }

        public bool IsMatch(byte clientId, byte port, SmiService service)
        {
            return ((m_clientId == clientId) && (m_port == port) && (m_service == service));
        }

        public void Done()
        {
            m_waitEvent.Set();
        }

        public void Done(SmiMessage response)
        {
            // The response is stored before the signal is set, so Response is assigned by the time
            // IsDone turns true.
            m_response = response;
            m_waitEvent.Set();
        }
    }
}
