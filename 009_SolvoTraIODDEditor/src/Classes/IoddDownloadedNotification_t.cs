/*
 * Defines a sealed, serializable notification subtype that adds no members and passes title,
 * description and path unchanged to its base constructor.
 */
using System;

namespace SolvoTra.IODD_Editor.Classes
{
    [Serializable]
    public sealed class IoddDownloadedNotification_t : GenericNotification_t
    {
        public IoddDownloadedNotification_t(string title, string description, string path) : base(title, description, path)
        {
        }
    }
}
