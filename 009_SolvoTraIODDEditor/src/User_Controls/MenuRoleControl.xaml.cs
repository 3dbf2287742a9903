/*
 * Edits the four menu ids of a menu role (identification, observation, diagnosis and parameter),
 * which are held in a MenuRoleViewModel_t set as the DataContext so the XAML binds to it. Callers
 * load a role with SetMenuRole, change single ids with the Set…MenuId methods or rename an id
 * across roles with ReplaceMenuId, and read the result back through MenuRoleModel. Ids can also be
 * picked in a selector dialog that lists MenuCollection, or typed into text boxes. A confirmed
 * dialog pick or a changed text raises SelectedMenuChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;



namespace SolvoTra.IODD_Editor.User_Controls
{
    /// <summary>
    /// Interaktionslogik für MenuRoleControl.xaml
    /// </summary>
    public partial class MenuRoleControl : UserControl
    {
        private System.Collections.ObjectModel.ObservableCollection<SolvoTra.IODD_Editor.ViewModels.MenuViewModel_t> _menuCollection;
        /// <summary>
        /// Text of the focused box, captured on GotFocus and compared on LostFocus to decide
        /// whether SelectedMenuChanged is raised; it stays null until a box first gets focus.
        /// </summary>
        private String _oldValue;
		


        public System.Collections.ObjectModel.ObservableCollection<SolvoTra.IODD_Editor.ViewModels.MenuViewModel_t> MenuCollection
        {
            get { return _menuCollection; }
            set { _menuCollection = value; }
        }

        /// <summary>
        /// Builds a new IOLinkMenuRole_t on every read from the view model's current ids, so an
        /// instance already returned is not changed by later edits in the control.
        /// </summary>
        public SolvoTra.IODD_Editor.Classes.IOLinkMenuRole_t MenuRoleModel
        {
            get
            {
				return new SolvoTra.IODD_Editor.Classes.IOLinkMenuRole_t(this._menuRoleViewModel.IdentificationMenu, this._menuRoleViewModel.ObservationMenu, this._menuRoleViewModel.DiagnosisMenu, this._menuRoleViewModel.ParameterMenu);
			}
        }

        public event EventHandler SelectedMenuChanged;
		
		
		
		/// <summary>
		/// Each role is checked on its own, so an id used by several roles is replaced in all of
		/// them, and null roles are skipped. Example: with identification and diagnosis both "M_1",
		/// ReplaceMenuId("M_1", "M_2") sets both to "M_2" and returns true; it returns false only
		/// when no role matched.
		/// </summary>
		public bool ReplaceMenuId(string oldId, string newId)
		{
			bool retval = false;
			if((this._menuRoleViewModel.IdentificationMenu != null) && (this._menuRoleViewModel.IdentificationMenu.Equals(oldId)))
			{
				this._menuRoleViewModel.IdentificationMenu = newId;
				retval = true;
			}
			
			if((this._menuRoleViewModel.DiagnosisMenu != null) && (this._menuRoleViewModel.DiagnosisMenu.Equals(oldId)))
			{
				this._menuRoleViewModel.DiagnosisMenu = newId;
				retval = true;
			}
			
			if((this._menuRoleViewModel.ObservationMenu != null) && (this._menuRoleViewModel.ObservationMenu.Equals(oldId)))
			{
				this._menuRoleViewModel.ObservationMenu = newId;
				retval = true;
			}
			
			if((this._menuRoleViewModel.ParameterMenu != null) && (this._menuRoleViewModel.ParameterMenu.Equals(oldId)))
			{
				this._menuRoleViewModel.ParameterMenu = newId;
				retval = true;
			}
			
			
			return retval;
		}
		
		public void SetIdentificationMenuId(string menuId)
		{
			this._menuRoleViewModel.IdentificationMenu = menuId;
		}
		
		public void SetDiagnosisMenuId(string menuId)
		{
			this._menuRoleViewModel.DiagnosisMenu = menuId;
		}
		
		public void SetObservationMenuId(string menuId)
		{
			this._menuRoleViewModel.ObservationMenu = menuId;
		}
		
		public void SetParameterMenuMenuId(string menuId)
		{
			this._menuRoleViewModel.ParameterMenu = menuId;
		}
		
		/// <summary>
		/// A null role is ignored and the current view model stays bound; otherwise a new view
		/// model replaces it and becomes the DataContext, so the bindings move to it.
		/// </summary>
		public void SetMenuRole(SolvoTra.IOLink.IODD.Types.MenuRole_t menuRole)
		{
			if (menuRole != null)
			{
				this._menuRoleViewModel = new SolvoTra.IODD_Editor.ViewModels.MenuRoleViewModel_t(menuRole);
				this.DataContext = this._menuRoleViewModel;
			}
		}
		
		/// <summary>
		/// Same as the overload above, but for the editor's own role class.
		/// </summary>
		public void SetMenuRole(SolvoTra.IODD_Editor.Classes.IOLinkMenuRole_t menuRole)
		{
			if (menuRole != null)
			{
				this._menuRoleViewModel = new SolvoTra.IODD_Editor.ViewModels.MenuRoleViewModel_t(menuRole);
				this.DataContext = this._menuRoleViewModel;
			}
		}
		
		/// <summary>
		/// Replaces the view model with one built by the parameterless constructor and rebinds to
		/// it.
		/// </summary>
		public void ResetView()
        {
			this._menuRoleViewModel = new ViewModels.MenuRoleViewModel_t();
			this.DataContext = this._menuRoleViewModel;
		}
		
        /// <summary>
        /// Initialized at declaration, so it already exists when the constructor binds it right
        /// after InitializeComponent.
        /// </summary>
        private MenuRoleViewModel_t _menuRoleViewModel = new ViewModels.MenuRoleViewModel_t();

        public MenuRoleControl()
        {
            InitializeComponent();
            this.DataContext = this._menuRoleViewModel;
        }

        /// <summary>
        /// Shared click handler of the four selector buttons, where the sending button's Name
        /// decides which role receives the chosen id. Nothing happens unless ShowDialog returns
        /// true. After a confirmed dialog, SelectedMenuChanged is raised with
        /// CheckerEventArgs.EmptyObject as sender, even if no button name matched.
        /// </summary>
        private void ButtonSelectMenu_Click(object sender, RoutedEventArgs e)
        {
            Views.MenuIdSelectorView dlgSelectMenu = new Views.MenuIdSelectorView(this.MenuCollection);
            bool? dlgRet = dlgSelectMenu.ShowDialog();
            if ((dlgRet != null) && (dlgRet.Value == true))
            {
				Button button = sender as Button;
				if(button.Name.Equals("ButtonIdentificationSelector"))
				{
					this._menuRoleViewModel.IdentificationMenu = dlgSelectMenu.SelectedMenu.Id;
				}
				else if(button.Name.Equals("ButtonParameterSelector"))
				{
					this._menuRoleViewModel.ParameterMenu      = dlgSelectMenu.SelectedMenu.Id;
				}
				else if(button.Name.Equals("ButtonObservationSelector"))
				{
					this._menuRoleViewModel.ObservationMenu    = dlgSelectMenu.SelectedMenu.Id;
				}
				else if(button.Name.Equals("ButtonDiagnosisSelector"))
				{
					this._menuRoleViewModel.DiagnosisMenu      = dlgSelectMenu.SelectedMenu.Id;
				}

                CheckerEventArgs selectMenuChangedEventArgs = CheckerEventArgs.EmptyObject;
                this.SelectedMenuChanged?.Invoke(selectMenuChangedEventArgs, EventArgs.Empty);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Ordinal comparison with the text captured on focus; if the box never had focus,
            // _oldValue is null and the event is raised.
            if (((TextBox)sender).Text.Equals(this._oldValue, StringComparison.Ordinal) == false)
            {
                CheckerEventArgs selectMenuChangedEventArgs = CheckerEventArgs.EmptyObject;
                this.SelectedMenuChanged?.Invoke(selectMenuChangedEventArgs, EventArgs.Empty);
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this._oldValue = ((TextBox)sender).Text;
        }
    }
}
