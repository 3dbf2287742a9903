/*
 * Describes a notification with a settable title and description, and a click handler that takes
 * the usual sender and event-args pair.
 */
using System;

namespace SolvoTra.IODD_Editor.Classes
{
    public interface INotification
    {
        string Title { get; set; }

        string Description { get; set; }

        void OnClick(object sender, EventArgs eventArgs);
    }
}
