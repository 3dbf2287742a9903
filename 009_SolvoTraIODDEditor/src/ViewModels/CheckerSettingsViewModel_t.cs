/*
 * Holds a checker settings object for the view-model layer as a public field, and throws when the
 * constructor is given null.
 */
using System;
using SolvoTra.IODD_Editor.Checkers;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public class CheckerSettingsViewModel_t : ViewModelBase_t
    {
        public CheckerSettings CheckerSettings;

        public CheckerSettingsViewModel_t(CheckerSettings checkerSettings)
        {
            if (checkerSettings == null)
            {
                throw new ArgumentNullException("checkerSettings");
            }
            CheckerSettings = checkerSettings;
        }
    }
}
