/*
 * Contract for a logger that accepts notifications either one at a time or as a sequence.
 */
using System.Collections.Generic;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Interfaces
{
    public interface ILogger
    {
        void AddNotification(INotification notification);
        void AddNotifications(IEnumerable<INotification> notifications);
    }
}
