using System;
using System.Diagnostics;
using System.IO;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// An entry of the message log: a title and a description.
    /// </summary>
    [Serializable]
    public class Notification_t : INotification
    {
        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Called when the user clicks the entry; a plain message does nothing.
        /// </summary>
        public virtual void OnClick(object sender, EventArgs eventArgs)
        {
        }
    }

    /// <summary>
    /// A message log entry that belongs to a file or folder (a built or downloaded IODD): a click opens it.
    /// </summary>
    [Serializable]
    public class GenericNotification_t : Notification_t
    {
        /// <summary>
        /// The file or folder the entry is about.
        /// </summary>
        public string Path { get; set; }

        public GenericNotification_t(string title, string description, string path)
        {
            Title = title;
            Description = description;
            Path = path;
        }

        /// <summary>
        /// Opens the file or folder with the program the shell assigns to it.
        /// </summary>
        public override void OnClick(object sender, EventArgs eventArgs)
        {
            if (File.Exists(Path) || Directory.Exists(Path))
            {
                Process.Start(new ProcessStartInfo(Path) { UseShellExecute = true });
            }
        }
    }

    /// <summary>
    /// A message log entry for an exception nobody handled: its message as description.
    /// </summary>
    [Serializable]
    public sealed class UnhandledExceptionNotification_t : Notification_t
    {
        public UnhandledExceptionNotification_t(Exception exception)
        {
            Title = "Unhandled exception: " + exception.GetType().Name;
            Description = exception.Message;
        }
    }
}
