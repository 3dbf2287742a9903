using System;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Event data of a changed name (the device's name shown as the project's name).
    /// </summary>
    public sealed class NameChangedEventArgs : EventArgs
    {
        public string Name { get; }

        public NameChangedEventArgs(string name)
        {
            Name = name;
        }
    }
}
