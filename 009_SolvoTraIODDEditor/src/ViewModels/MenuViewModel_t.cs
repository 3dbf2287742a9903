/*
 * Wraps a menu model for editing. It keeps an ordered list of every item plus typed view-model
 * lists for the menu references and parameter references among those items. The mixed
 * ReferenceCollection is the working list the editor changes. UpdateModelReferenceCollection
 * rebuilds the model's three collections and both typed lists from it, so it must run after items
 * are added, removed or reordered. Each instance gets its own random key at construction,
 * independent of the menu id.
 */
namespace SolvoTra.IODD_Editor.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;

    using SolvoTra.IOLink.IODD.Types;
    using SolvoTra.IOLink.IODD.Interfaces;
    using SolvoTra.IODD_Editor.Classes;


    #region MenuViewModel_t

    [Serializable]
    public sealed class MenuViewModel_t : ViewModelBase_t
    {
        private IOLinkMenu_t _menuModel;
        private String _key;

        #region Construction

        public MenuViewModel_t(IOLinkMenu_t menu)
        {
            // A new GUID per instance, so two view models of the same menu get different keys, and
            // the key stays fixed when Id is edited.
            _key = Guid.NewGuid().ToString();
            _menuModel = menu;


            // The menu must be non-null here. Items are sorted into the typed lists by their
            // runtime type, and any item of neither kind still goes into the mixed list.
            foreach (IMenuItem item in menu.ReferenceCollection)
            {
                IOLinkParameterRef_t paramReference = item as IOLinkParameterRef_t;
                if (paramReference != null)
                {
                    _parameterReferenceCollection.Add(new ParameterRefViewModel_t(paramReference));
                }
                else
                {
                    IOLinkMenuRef_t menuReference = item as IOLinkMenuRef_t;
                    if (menuReference != null)
                    {
                        _menuReferenceCollection.Add(new MenuRefViewModel_t(menuReference));
                    }
                }

                // Every item is kept in its original order, whatever its kind.
                _referenceCollection.Add(item);
            }
        }

        #endregion Construction



        #region Properties

        public IOLinkMenu_t MenuModel
        {
            get
            {
                return _menuModel;
            }
        }

        public String Id
        {
            get { return _menuModel.MenuId; }

            set
            {
                _menuModel.MenuId = value;

                OnPropertyChanged("Id");
            }
        }

        public String Count
        {
            get
            {
                // The model's item count in brackets, for example 3 becomes "[3]".
                return string.Format("[{0}]", _menuModel.ItemCount);
            }
        }

        public String Name
        {
            get
            {
                if (_menuModel.Name == null)
                {
                    return String.Empty;
                }

                return _menuModel.Name.Value;
            }
            set
            {
                // Null or empty text removes the name, and the getter then returns "". The first
                // non-empty value creates a TextRef_t, and later edits change that existing
                // object's value in place.
                if (String.IsNullOrEmpty(value))
                {
                    _menuModel.Name = null;
                }
                else if (_menuModel.Name == null)
                {
                    _menuModel.Name = new TextRef_t(value);
                }
                else
                {
                    _menuModel.Name.Value = value;
                }

                OnPropertyChanged("Name");
            }
        }

        public ObservableCollection<IMenuItem> ReferenceCollection
        {
            get { return _referenceCollection; }

        }

        public ObservableCollection<MenuRefViewModel_t> MenuReferenceCollection
        {
            get { return _menuReferenceCollection; }
        }

        public ObservableCollection<ParameterRefViewModel_t> ParameterReferenceCollection
        {
            get { return _parameterReferenceCollection; }
        }

        public string Key
        {
            get { return _key; }
        }

        #endregion Properties



        #region Methods

        /// <summary>
        /// Everything is cleared first, then refilled in one pass over the mixed list, so the
        /// model's collections end up mirroring its exact contents and order. The typed lists get
        /// new view-model instances that wrap the same model objects.
        /// </summary>
        public void UpdateModelReferenceCollection()
        {
            this.MenuModel.MenuRefCollection.Clear();
            this.MenuModel.ParameterRefCollection.Clear();

            this.MenuModel.ReferenceCollection.Clear();

            this.MenuReferenceCollection.Clear();
            this.ParameterReferenceCollection.Clear();
            
            foreach (IMenuItem item in ReferenceCollection)
            {
                this.MenuModel.ReferenceCollection.Add(item);

                IOLinkMenuRef_t menuReference = item as IOLinkMenuRef_t;
                if (menuReference != null)
                {
                    this.MenuModel.MenuRefCollection.Add(menuReference);
                    this.MenuReferenceCollection.Add(new MenuRefViewModel_t(menuReference));
                }
                else
                {
                    IOLinkParameterRef_t parameterReference = item as IOLinkParameterRef_t;
                    if (parameterReference != null)
                    {
                        this.MenuModel.ParameterRefCollection.Add(parameterReference);
                        this.ParameterReferenceCollection.Add(new ParameterRefViewModel_t(parameterReference));
                    }
                }
            }
        }

        /// <summary>
        /// A linear scan for a MenuRef_t whose id equals menuId, which stops at the first match.
        /// </summary>
        public Boolean HasMenuReferenced(string menuId)
        {
            Boolean hasReference = false;

            foreach (IMenuItem item in ReferenceCollection)
            {
                if (item is MenuRef_t && ((MenuRef_t)item).MenuId == menuId)
                {
                    hasReference = true;
                    break;
                }
            }

            return (hasReference);
        }

        public void RemoveMenuRef(String menuId)
        {
            // Matches are gathered first and removed in a second loop, because removing from an
            // ObservableCollection during its own foreach throws InvalidOperationException.
            List<MenuRef_t> menuItems = new List<MenuRef_t>();

            foreach (IMenuItem item in ReferenceCollection)
            {
                MenuRef_t menuRef = item as MenuRef_t;
                if (menuRef != null && menuRef.MenuId == menuId)
                {
                    menuItems.Add(menuRef);
                }
            }

            foreach (MenuRef_t menuRef in menuItems)
            {
                ReferenceCollection.Remove(menuRef);
            }

            // The rebuild also drops the removed references from the model and the typed lists.
            // For example, items [menu "m1", parameter P, menu "m1"] with RemoveMenuRef("m1")
            // leave [P], an empty MenuRefCollection and ParameterRefCollection [P].
            UpdateModelReferenceCollection();
        }

        #endregion Methods

        #region Members

        /// <summary>
        /// These are the same instances the properties return, so changes made through either the
        /// field or the property affect one list.
        /// </summary>
        public ObservableCollection<IMenuItem> _referenceCollection = new ObservableCollection<IMenuItem>();
        public ObservableCollection<MenuRefViewModel_t> _menuReferenceCollection = new ObservableCollection<MenuRefViewModel_t>();
        public ObservableCollection<ParameterRefViewModel_t> _parameterReferenceCollection = new ObservableCollection<ParameterRefViewModel_t>();

        #endregion Members
    }

    #endregion MenuViewModel_t

}
