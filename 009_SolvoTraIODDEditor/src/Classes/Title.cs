using System;
using System.Collections.Generic;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// A breadcrumb title ("Datatype > Record > RecordItem"): the editor pages a nested editor has navigated through.
    /// </summary>
    [Serializable]
    public sealed class Title : ViewModelBase_t
    {
        private const string Separator = " > ";
        private readonly List<string> _parts = new List<string>();

        /// <summary>
        /// The parts joined with " > ".
        /// </summary>
        public string TitleText => string.Join(Separator, _parts);

        public Title(string root)
        {
            _parts.Add(root);
        }

        /// <summary>
        /// Appends a part.
        /// </summary>
        public void ExtendTitle(string part)
        {
            _parts.Add(part);
            OnPropertyChanged(nameof(TitleText));
        }

        /// <summary>
        /// Removes the last part; the first part stays.
        /// </summary>
        public void StepBack()
        {
            if (_parts.Count > 1)
            {
                _parts.RemoveAt(_parts.Count - 1);
                OnPropertyChanged(nameof(TitleText));
            }
        }

        /// <summary>
        /// Removes the parts after the last part with the given text.
        /// </summary>
        public void JumpBackTo(string part)
        {
            int index = _parts.LastIndexOf(part);
            if (index >= 0 && index < _parts.Count - 1)
            {
                _parts.RemoveRange(index + 1, _parts.Count - index - 1);
                OnPropertyChanged(nameof(TitleText));
            }
        }

        public override string ToString() => TitleText;
    }
}
