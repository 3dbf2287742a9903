using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;
using SolvoTra.IOLink.IODD.Datatypes;


namespace SolvoTra.IOLink.IODD.Models
{
    /// <summary>
    /// This class is the entry point for the <see cref="MenuModel_t"/> object.
    /// </summary>
    [Serializable]
    public sealed class TopLevelMenuModel_t : AbstractModelBase_t, ITreeElement
    {
        private TopLevelMenu _menuType;
        private MenuModel_t _menuModel;
        private List<AbstractModelBase_t> _childs;
        
        /// <summary>
        /// The MenuModel_t associated with this TopLevelMenuModel_t object.
        /// </summary>
        public MenuModel_t MenuModel 
        {
            get
            {
                return this._menuModel;
            }
            set
            {
                this._menuModel = value;
                // A null value leaves _childs unchanged, so a previously added model stays in the
                // list. A non-null model replaces the single child.
                if (this._menuModel != null)
                {
                    this._childs.Clear();
                    this._childs.Add(this._menuModel);
                }
            }
        }

        /// <summary>
        /// Returns the localized name of this object.
        /// </summary>
        /// <returns>The localized name of this object.</returns>
        public override string GetName()
        {
            switch (_menuType)
            {
                case TopLevelMenu.Identification: return TextResource.topLevelMenuGetNameIdentificationString;
                case TopLevelMenu.Observation: return TextResource.topLevelMenuGetNameObservationString;
                case TopLevelMenu.Parameter: return TextResource.topLevelMenuGetNameParameterString;
                case TopLevelMenu.Diagnosis: return TextResource.topLevelMenuGetNameDiagnosisString;
                // Any other menu type is shown with the Identification name.
                default: return TextResource.topLevelMenuGetNameIdentificationString;
            }
        }

        /// <summary>
        /// The top level menu always has child items, so this always returns true.
        /// </summary>
        /// <returns>True</returns>
        public bool CanExpand()
        {
            return true;
        }

        /// <summary>
        /// Gets a <see cref="List{AbstractModelBase_t}"/> with underlying <see cref="MenuModel_t"/> objects.
        /// </summary>
        /// <returns>A <see cref="List{AbstractModelBase_t}"/> with underlying <see cref="MenuModel_t"/> objects.</returns>
        public List<AbstractModelBase_t> Childs()
        {
            // in most IODDs only a single childs exists that is a menu model
            // in such a case pull up all childs
            if (this._childs.Count == 1 && this._childs[0].GetType() == typeof(MenuModel_t))
            {
                // When the only child is exactly a MenuModel_t, its children are returned instead,
                // so the tree skips one level. The GetType test means subclasses do not match.
                // Otherwise the internal list itself is returned, not a copy.
                return ((ITreeElement)this._childs[0]).Childs();
            }
            else return this._childs;
        }

        /// <summary>
        /// Returns always null, since this object has no root element.
        /// </summary>
        /// <returns>null</returns>
        public AbstractModelBase_t GetRoot()
        {
            return null;
        }

        /// <summary>
        /// The top level menu is always visible, so this always returns true.
        /// </summary>
        /// <returns>True</returns>
        public bool IsVisible()
        {
            return true;
        }

        #region Private Methods
        /// <summary>
        /// Allocates the internal resources of this class object.
        /// </summary>
        private void AllocateResources()
        {
            this._childs = new List<AbstractModelBase_t>();
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TopLevelMenuModel_t"/> class from the underlying <see cref="MenuModel_t"/> object.
        /// </summary>
        /// <param name="menutype">The TopLevelMenu type.</param>
        /// <param name="menuModel">The <see cref="MenuModel_t"/> object.</param>
        public TopLevelMenuModel_t(TopLevelMenu menutype, MenuModel_t menuModel)
        {
            // sanity check
            if (menuModel == null)
                throw new ArgumentNullException("menuModel");

            // do some initializations
            AllocateResources();

            this._menuType = menutype;
            // The setter clears and fills _childs, so AllocateResources must run first. Because
            // menuModel was already checked for null, the list ends up holding exactly this model.
            this.MenuModel = menuModel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TopLevelMenuModel_t"/> class for the given <see cref="TopLevelMenu"/> type.
        /// </summary>
        /// <param name="menutype">The TopLevelMenu type.</param>
        public TopLevelMenuModel_t(TopLevelMenu menutype)
        {
            // do some initializations
            AllocateResources();

            // This constructor starts with no MenuModel and an empty child list until MenuModel is
            // set.
            this._menuType = menutype;
        }
        #endregion
    }
}
