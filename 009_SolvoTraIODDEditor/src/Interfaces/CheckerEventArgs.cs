using System;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Interfaces
{
    /// <summary>
    /// Event data of <see cref="ICheckable.TypeChanged"/>: which part of the IODD has changed, so that
    /// the checkers of that part run again.
    /// </summary>
    public sealed class CheckerEventArgs : EventArgs
    {
        /// <summary>
        /// The changed part of the IODD; null for <see cref="EmptyObject"/>.
        /// </summary>
        public Enums.ChangedType? ChangedType { get; }

        private CheckerEventArgs(Enums.ChangedType? changedType)
        {
            ChangedType = changedType;
        }

        /// <summary>
        /// An instance that names no part (used as the sender of the editor's events).
        /// </summary>
        public static readonly CheckerEventArgs EmptyObject = new CheckerEventArgs(null);

        public static readonly CheckerEventArgs DatatypeCollectionChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.Datatypes);
        public static readonly CheckerEventArgs VariableCollectionChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.Variables);
        public static readonly CheckerEventArgs ProcessDataCollectionChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.ProcessData);
        public static readonly CheckerEventArgs MenuCollectionChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.MenuCollection);
        public static readonly CheckerEventArgs FeaturesChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.Features);
        public static readonly CheckerEventArgs DeviceInfoChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.DeviceInfo);
        public static readonly CheckerEventArgs ErrorsChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.Errors);
        public static readonly CheckerEventArgs EventsChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.Events);
        public static readonly CheckerEventArgs TestConfigChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.TestConfig);
        public static readonly CheckerEventArgs CommunicationChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.CommunicationNetworkProfile);
        public static readonly CheckerEventArgs ExternalTextCollectionChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.ExternalTextCollection);
        public static readonly CheckerEventArgs CheckerSettingsChangedEventArgs = new CheckerEventArgs(Enums.ChangedType.CheckerSettings);
    }
}
