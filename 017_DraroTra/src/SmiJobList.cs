/*
 * Keeps pending jobs in a thread-safe FIFO queue and looks them up by client id, port and service.
 * Each lookup enumerates the queue and returns the first match in queue order, or null if none
 * matches.
 */
using System;
using System.Collections.Concurrent;

namespace DraroTra
{
    public class SmiJobList : ConcurrentQueue<SmiJob>
    {
        public SmiJobList()
        {
        }

        public bool HasJob(SmiJobIdentity identity)
        {
            return (FindJob(identity) != null);
        }

        public void Clear()
        {
            // Dequeues until the queue reports empty, so jobs that other threads add while this
            // runs are removed too.
            while (!this.IsEmpty)
            {
                SmiJob job;
                this.TryDequeue(out job);
            }
        }

        public SmiJob FindJob(SmiJobIdentity identity)
        {
            foreach (SmiJob job in this)
            {
                if (job.Identity.Equals(identity))
                {
                    return job;
                }
            }

            return null;
        }

        public SmiJob FindJob(byte clientId, byte port, SmiService service)
        {
            foreach (SmiJob job in this)
            {
                if (job.IsMatch(clientId, port, service))
                {
                    return job;
                }
            }

            return null;
        }
    }
}
