using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IOLink.IODD.Models
{
	/// <summary>
	/// Models a ProcessDataInAndOut_t button.
	/// </summary>
	[Serializable()]
	public sealed class ButtonModel_t
		: AbstractModelBase_t, ITreeElement
	{
		#region Members
		
		/// <summary>
		/// The <see cref="VariableRef_t"/> that holds this element.
		/// </summary>
		private VariableRef_t _variableRef;
		
		/// <summary>
		/// The <see cref="RecordItemRef_t"/> that holds this element.
		/// </summary>
		private RecordItemRef_t _recordItemRef;

		/// <summary>
		/// The <see cref="AbstractModelBase_t"/> that is the hierarchical root of this element.
		/// </summary>
		private AbstractModelBase_t _root;
		#endregion

		/// <summary>
		/// Gets the (variable) ref.
		/// </summary>
		public VariableRef_t VariableRef
		{
			get
			{
				return _variableRef;
			}
		}

		/// <summary>
		/// Gets the recordItemRef.
		/// </summary>
		public RecordItemRef_t RecordItemRef
		{
			get
			{
				return _recordItemRef;
			}
		}

		/// <summary>
		/// Gets the button description.
		/// </summary>
		public Button_t ButtonDescription
		{
			get
			{
				// Exactly one of VariableRef and RecordItemRef is set, as enforced by the two
				// constructors. When VariableRef is null, the record item ref supplies the button.
				if (VariableRef != null)
					return VariableRef.Button;

				return RecordItemRef.Button;
			}
		}

		/// <summary>
		/// Gets the index. Either from the VariableRef, Or from the RecordItemRef.
		/// </summary>
		public UInt16 Index
		{
			get
			{
				if (VariableRef != null)
					return VariableRef.Variable.Index;
				else if (RecordItemRef != null)
					return RecordItemRef.Variable.Index;
				else
					return 0;
			}
		}

		/// <summary>
		/// Gets the sub-index. Either from the VariableRef, Or from the RecordItemRef.
		/// </summary>
		public Byte Subindex
		{
			get
			{
				// A button on a variable ref addresses the whole variable, so it has no subindex.
				if (VariableRef != null)
					return 0; // No subindex here
				else if (RecordItemRef != null)
					return RecordItemRef.Subindex;
				else
					return 0;
			}
		}

		/// <summary>
		/// Gets the raw value.  Either from the VariableRef, Or from the RecordItemRef.
		/// </summary>
		public Byte[] GetRawValue()
		{
			if (VariableRef != null)
			{
				// Both paths convert the button value through a NumericType_t. The variable path
				// uses the variable's datatype, the record path the item's simple datatype.
				return (VariableRef.Variable.Datatype as NumericType_t).ConvertButtonValueToByteArray(VariableRef.Button.ButtonValue);
			}
			else if (RecordItemRef != null)
			{
				return (RecordItemRef.RecordItem.SimpleDatatype as NumericType_t).ConvertToByteArray(RecordItemRef.Button.ButtonValue);
			}
			else
				return null;
		}

		/// <summary>
		/// We've finally reached the bottom of the tree, so this element can not be expanded nor do have any childs.
		/// </summary>
		public Boolean CanExpand()
		{
			return false;
		}

		/// <summary>
		/// By default we don't have childs....
		/// </summary>
		public List<AbstractModelBase_t> Childs()
		{
			return new List<AbstractModelBase_t>();
		}

		public override String GetName()
		{
			if (VariableRef != null)
			{
				String retVal = String.Empty;

				// The name is the first named single value whose value equals the button value. If
				// none matches, the name is an empty string.
				foreach (SingleValue_t singleValue in (VariableRef.Variable.Datatype as NumericType_t).GetSingleValues())
				{
					if (singleValue.Name != null && singleValue.Value.Equals(VariableRef.Button.ButtonValue))
					{
						retVal = singleValue.Name.Value;
						break;
					}
				}

				return retVal;
			}
			else if (RecordItemRef != null)
			{
				String retVal = String.Empty;

				foreach (SingleValue_t singleValue in RecordItemRef.RecordItem.SimpleDatatype.GetSingleValues())
				{
					if (singleValue.Name != null && singleValue.Value.Equals(RecordItemRef.Button.ButtonValue))
					{
						retVal = singleValue.Name.Value;
						break;
					}
				}

				return retVal;
			}

			return String.Empty;
		}
		
		/// <summary>
		/// Buttons are always visible.
		/// </summary>
		public Boolean IsVisible()
		{
			return true;
		}

		/// <summary>
		/// Gets the root of this instance.
		/// </summary>
		public AbstractModelBase_t GetRoot()
		{
			return _root;
		}

		#region Constructor / Destructor

		/// <summary>
		/// Constructor using a <see cref="VariableRef_t"/>. This is used whenever a Button_t
		/// is defined in the VariableRef_t element and has the same ButtonDescription for all single values inside the variable.
		/// </summary>
		/// <param name="variableRef">The variable ref that holds this button.</param>
		public ButtonModel_t(AbstractModelBase_t rootElement, VariableRef_t variableRef)
		{
			// Only the variable ref is set here; the record item ref stays null so the getters
			// take the variable branch.
			if (variableRef == null)
				throw new ArgumentNullException("variableRef");
			
			// set some internal variables
			_root = rootElement;
			_variableRef = variableRef;
			_recordItemRef = null;
		}
		
		/// <summary>
		/// Constructor using a <see cref="RecordItemRef_t"/>. This is used whenever a Button_t
		/// is defined in the RecordItemRef_t element and has the same ButtonDescription for all single values inside.
		/// </summary>
		/// <param name="recordItemRef">the variable ref that holds this button</param>
		public ButtonModel_t(AbstractModelBase_t rootElement, RecordItemRef_t recordItemRef)
		{
			// Only the record item ref is set here; the variable ref stays null so the getters
			// take the record item branch.
			if (recordItemRef == null)
				throw new ArgumentNullException("recordItemRef");
			
			// set some internal variables
			_root = rootElement;
			_recordItemRef = recordItemRef;
			_variableRef = null;
		}
		
		#endregion
	}
}
