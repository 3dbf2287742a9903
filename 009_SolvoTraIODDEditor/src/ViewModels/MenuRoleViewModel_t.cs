/*
 * Holds four menu ids (identification, parameter, observation and diagnosis) as bindable strings,
 * and each setter raises a change notification. It can be filled from a role model that holds menu
 * reference objects, from one that holds plain id strings, or left empty. Each field starts as an
 * empty string and is only overwritten when the source has that menu, so missing menus show as
 * empty text rather than null.
 */
namespace SolvoTra.IODD_Editor.ViewModels
{
    using System;

    using SolvoTra.IOLink.IODD.Types;
    using SolvoTra.IODD_Editor.Classes;

    #region MenuRoleViewModel_t

    [Serializable]
    public sealed class MenuRoleViewModel_t : ViewModelBase_t
    {
        #region Private members

        /// <summary>
        /// These empty-string initializers are the defaults that the constructors rely on when a
        /// source role lacks a menu.
        /// </summary>
        private String _identificationMenu = string.Empty;
        private String _parameterMenu = string.Empty;
        private String _observationMenu = string.Empty;
        private String _diagnosisMenu = string.Empty;

        #endregion Private members


        #region Publics members

        public String IdentificationMenu
        {
            get { return _identificationMenu; }

            // Each setter stores the value as given, without any check, and null is accepted.
            set
            {
                _identificationMenu = value;

                OnPropertyChanged("IdentificationMenu");
            }
        }

        public String ParameterMenu
        {
            get { return _parameterMenu; }

            set
            {
                _parameterMenu = value;

                OnPropertyChanged("ParameterMenu");
            }
        }

        public String ObservationMenu
        {
            get { return _observationMenu; }

            set
            {
                _observationMenu = value;

                OnPropertyChanged("ObservationMenu");
            }
        }

        public String DiagnosisMenu
        {
            get { return _diagnosisMenu; }

            set
            {
                _diagnosisMenu = value;

                OnPropertyChanged("DiagnosisMenu");
            }
        }

        #endregion Public members

        #region Construction

        public MenuRoleViewModel_t(SolvoTra.IOLink.IODD.Types.MenuRole_t menuRole)
        {
            if(menuRole == null)
            {
                throw new ArgumentNullException(nameof(menuRole));
            }
            
            if (menuRole.IdentificationMenu != null)
            {
                // Only the id string is copied. No reference to menuRole is kept, so later edits
                // here do not reach the source role.
                _identificationMenu = menuRole.IdentificationMenu.MenuId;
            }
            else
            {
                _identificationMenu = string.Empty;
            }
            
            if (menuRole.ParameterMenu != null)
            {
                _parameterMenu = menuRole.ParameterMenu.MenuId;
            }

            if (menuRole.ObservationMenu != null)
            {
                _observationMenu = menuRole.ObservationMenu.MenuId;
            }

            if (menuRole.DiagnosisMenu != null)
            {
                _diagnosisMenu = menuRole.DiagnosisMenu.MenuId;
            }
        }

        public MenuRoleViewModel_t(IOLinkMenuRole_t menuRole)
        {
            if (menuRole == null)
            {
                throw new ArgumentNullException(nameof(menuRole));
            }

            // The null-coalescing operator gives the same empty default that the explicit if/else
            // gives in the other constructor.
            _identificationMenu = menuRole.IdentificationMenu ?? string.Empty;
            
            if (menuRole.ParameterMenu != null)
            {
                _parameterMenu = menuRole.ParameterMenu;
            }

            if (menuRole.ObservationMenu != null)
            {
                _observationMenu = menuRole.ObservationMenu;
            }

            if (menuRole.DiagnosisMenu != null)
            {
                _diagnosisMenu = menuRole.DiagnosisMenu;
            }
        }

        /// <summary>
        /// All four ids stay empty, since the field initializers already set them and this line
        /// repeats that for the identification menu.
        /// </summary>
        public MenuRoleViewModel_t()
        {
            _identificationMenu = string.Empty;
        }

        #endregion Construction
    }


    #endregion MenuRoleViewModel_t
}
