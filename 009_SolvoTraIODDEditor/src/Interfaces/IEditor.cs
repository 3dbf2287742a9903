using System;
using System.Collections.Generic;

namespace SolvoTra.IODD_Editor.Interfaces
{
    /// <summary>
    /// Interface for key/value style editors
    /// </summary>
    public interface IEditor<T>
    {

        /// <summary>
        /// Handlers get the whole collection as the event argument, not only the changed items.
        /// </summary>
        event EventHandler<IEnumerable<T>> CollectionChanged;

        event EventHandler<EventArgs> TextRefCollectionUpdateNeeded;

        void UpdateBinding();


        void OnTextIdChanged(string textId, string newValue);

        void OnTextChanged(string textId, string newValue);



    }

    /// <summary>
    /// This interface is for objects to be navigated to from another object
    /// This interface allows for the definition of a class as a navigation target
    /// </summary>
    public interface INavigablePage
    {
        /// <summary>
        /// The event argument is the WPF Page to navigate to, not an EventArgs object.
        /// </summary>
        event EventHandler<System.Windows.Controls.Page> NavigateRequested;
    }

}
