using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Models
{
	/// <summary>
	/// A model that describes a Menu_t element
	/// </summary>
	[Serializable()]
	public sealed class MenuModel_t
		: AbstractModelBase_t, ITreeElement
	{
		#region Members

		/// <summary>
		/// List of all child elements that are contained by this Menu_t element.
		/// </summary>
		private List<AbstractModelBase_t> _childs;

		/// <summary>
		/// The <see cref="Types.Menu_t"/> that holds this element.
		/// </summary>
		private Menu_t _menu;

		/// <summary>
		/// The <see cref="Types.Condition_t"/> that holds this element.
		/// </summary>
		private Condition_t _condition;

		/// <summary>
		/// The <see cref="AbstractModelBase_t"/> that is the hierarchical root of this element.
		/// </summary>
		private AbstractModelBase_t _root;

		#endregion

		/// <summary>
		/// Gets or sets the menu.
		/// </summary>
		public Menu_t Menu
		{
			get
			{
				return _menu;
			}
			set
			{
				_menu = value;
			}
		}

		/// <summary>
		/// Gets the condition.
		/// </summary>
		public Condition_t Condition
		{
			get
			{
				return _condition;
			}
		}

		#region Children stuff

		/// <summary>
		/// Adds a child element.
		/// </summary>
		public void AddChild(AbstractModelBase_t element)
		{
			_childs.Add(element);
		}
		
		/// <summary>
		/// Gets a value indicating if this element can be expanded.
		/// This is true if this element has childs.
		/// </summary>
		public Boolean CanExpand()
		{
			return _childs.Count != 0;
		}

		/// <summary>
		/// Gets the childs of this element.
		/// </summary>
		public List<AbstractModelBase_t> Childs()
		{
			// A single sub menu child is skipped and its childs are shown directly.
			if (_childs.Count == 1 && _childs[0].GetType() == typeof(MenuModel_t))
			{
				// Return the child childs!
				return (_childs[0] as ITreeElement).Childs();
			}

			// The internal list itself is returned, so changes a caller makes to it change this
			// menu.
			return _childs;
		}

		#endregion

		/// <summary>
		/// Gets the root of this instance.
		/// </summary>
		public AbstractModelBase_t GetRoot()
		{
			return _root;
		}

		/// <summary>
		/// Menues are visible if they have no condition or if their condition is met.
		/// </summary>
		public Boolean IsVisible()
		{
			// A menu without a condition is always visible.
			return Condition == null || (Condition != null && Condition.IsConditionMet());
		}

		public override String GetName()
		{
			// An unnamed menu is shown as MenuWithoutNameString.
			if (Menu.Name == null)
				return MenuWithoutNameString;
			else
				return Menu.Name.Value;
		}

		/// <summary>
		/// Placeholder if a menu has no title, set to "-"
		/// </summary>
		public const String MenuWithoutNameString = "-";

		#region Constructor / Destructor

		public MenuModel_t(AbstractModelBase_t rootElement, Menu_t menu, Condition_t condition)
		{
			if (menu == null)
				throw new ArgumentNullException("menu");
			
			// set some internal variables
			_root = rootElement;
			_menu = menu;
			_condition = condition;
			// The child list is created here, so AddChild and CanExpand never see null.
			_childs = new List<AbstractModelBase_t>();
		}

		#endregion
	}
}
