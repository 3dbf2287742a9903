using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IOLink.IODD.Models
{
	/// <summary>
	/// A model that represents an array item, which is a parameter that is part of an array. Used in a tree element model.
	/// </summary>
	[Serializable()]
	public sealed class ArrayItemModel_t
		: AbstractParameterBase_t, ITreeElement, IDisplayFormat
	{
		#region Members

		/// <summary>
		/// The <see cref="Types.ArrayItem_t"/> that holds this element.
		/// </summary>
		private ArrayItem_t _arrayItem;

		/// <summary>
		/// The (array) <see cref="VariableRef_t"/> that holds this item.
		/// </summary>
		private VariableRef_t _variableRef;

		/// <summary>
		/// The <see cref="AbstractModelBase_t"/> that is the hierarchical root of this element.
		/// </summary>
		private AbstractModelBase_t _root;

		#endregion

		#region Getter / Setter

		/// <summary>
		/// Gets the variable ref.
		/// </summary>
		public VariableRef_t VariableRef
		{
			get
			{
				return _variableRef;
			}
		}

		/// <summary>
		/// Gets the array item.
		/// </summary>
		public ArrayItem_t ArrayItem
		{
			get
			{
				return _arrayItem;
			}
		}

		/// <summary>
		/// Gets the index.
		/// </summary>
		public UInt16 Index
		{
			get
			{
				// The index belongs to the array variable. All items of one array share it and
				// differ only by Subindex.
				return VariableRef.Variable.Index;
			}
		}

		/// <summary>
		/// Gets the sub-index.
		/// </summary>
		public Byte Subindex
		{
			get
			{
				return ArrayItem.Subindex;
			}
		}

		#endregion

		/// <summary>
		/// Get the bit length of this value.
		/// </summary>
		public Int32 GetBitLength()
		{
			return ArrayItem.GetBitLength();
		}

		/// <summary>
		/// Get the bit length of the value preceding this one.
		/// </summary>
		public Int32 GetBitOffset()
		{
			return ArrayItem.GetBitLength();
		}

		/// <summary>
		/// Gets the raw value for this one.
		/// </summary>
		public Byte[] GetRawValue()
		{
			return ArrayItem.GetRawData();
		}

		/// <summary>
		/// Gets the raw value for this one.
		/// </summary>
		public Byte[] GetRawVariableValue()
		{
			return VariableRef.Variable.GetRawData();
		}

		/// <summary>
		/// We've finally reached the bottom of the tree, so us elements can not be expanded nor do they have childs.
		/// </summary>
		public Boolean CanExpand()
		{
			return false;
		}

		/// <summary>
		/// Check if this item is read only.
		/// </summary>
		/// <returns>Returns true if this item has read access rights; false otherwise.</returns>
		public override Boolean CanRead()
		{
			// The fallback branch applies only when the access value is exactly
			// SubidexAccessDenied. Any other value is decided by the ReadOnly flag alone.
			Types.Access access = GetAccessRights();

			// HasFlag is true when every bit of ReadOnly is set in access. A combined value that
			// contains the read bit therefore also counts as readable.
			if (access.HasFlag(Types.Access.ReadOnly))
			{
				return true;
			}
			else if (access == Types.Access.SubidexAccessDenied && VariableRef.Variable.AccessRights.Read == true)
			{ // SAD on array with R -> then the parameter can be read using the R right
				return true;
			}

			return false;
		}

		/// <summary>
		/// Check if this item is write only.
		/// </summary>
		/// <returns>Returns true if this item has write access rights; false otherwise.</returns>
		public override Boolean CanWrite()
		{
			// The rules mirror CanRead: the WriteOnly flag, or SubidexAccessDenied together with
			// the array variable's W right.
			Types.Access access = GetAccessRights();
			
			if (access.HasFlag(Types.Access.WriteOnly))
			{
				return true;
			}
			else if (access == Types.Access.SubidexAccessDenied && VariableRef.Variable.AccessRights.Write == true)
			{ // SAD on array with W -> then the parameter can be written using the W right
				return true;
			}

			return false;
		}

		/// <summary>
		/// By default we don't have childs....
		/// </summary>
		public List<AbstractModelBase_t> Childs()
		{
			// A new empty list is returned on every call, so a caller adding to it never changes
			// the model.
			return new List<AbstractModelBase_t>();
		}

		/// <summary>
		/// Gets the root of this instance.
		/// </summary>
		public AbstractModelBase_t GetRoot()
		{
			return _root;
		}

		/// <summary>
		/// Arrays are always visible.
		/// </summary>
		public Boolean IsVisible()
		{
			return true;
		}

		/// <summary>
		/// Gets the type as string.
		/// </summary>
		public override String GetTypeInfo()
		{
			if (ArrayItem != null)
				return ArrayItem.SimpleDatatype.GetTypeInfo();
			else
				return String.Empty;
		}

		public override String GetTypeAdditionalInfo()
		{
			if (ArrayItem != null)
				return ArrayItem.SimpleDatatype.GetTypeAdditionalInfo();
			else
				return String.Empty;
		}

		/// <summary>
		/// Gets the name of this parameter.
		/// </summary>
		public override String GetName()
		{
			// The subindex is inserted into the localized format string. Item 3 of an array gets
			// the resource text with "3" filled in.
			return String.Format(Resources.TextResource.arrayItemGetNameString, ArrayItem.Subindex.ToString());
		}

		/// <summary>
		/// Gets the description of this parameter.
		/// </summary>
		public override String GetDescription()
		{
			return Resources.TextResource.arrayItemGetDescriptionString;
		}

		/// <summary>
		/// Gets the access rights of this parameter.
		/// </summary>
		public override Types.Access GetAccessRights()
		{
			// Whether an item may be addressed by subindex is decided by the array's own complex
			// datatype. When the array does not support it, every item reports SubidexAccessDenied
			// regardless of the variable's rights, and CanRead/CanWrite then fall back to the
			// array variable's R/W flags.
			if (!(VariableRef.Variable.Datatype as Datatypes.ComplexDatatype_t).SubindexAccessSupported)
			{
				return Types.Access.SubidexAccessDenied;
			}

			// Process data unions get a second check. Here the in/out datatype inside the union
			// can deny subindex access even when the union itself allows it. Only a complex in/out
			// datatype is checked; any other datatype passes through.
			if (VariableRef.Variable.Datatype is ProcessDataUnion_t)
			{ // For PD Unions, further check if PDIn IS has already set SAD
				ProcessDataUnion_t pdUnion = (ProcessDataUnion_t) VariableRef.Variable.Datatype;

				if (pdUnion.ProcessDataInOut != null)
				{
					if (pdUnion.ProcessDataInOut.Datatype is ComplexDatatype_t && !(pdUnion.ProcessDataInOut.Datatype as ComplexDatatype_t).SubindexAccessSupported)
					{
						return Types.Access.SubidexAccessDenied;
					}
				}
			}

			// Reached only when subindex access is allowed at every level. The item then simply
			// inherits the access rights of the array variable.
			return VariableRef.Variable.AccessRights.GetAccessRightsDescription();
		}

		/// <summary>
		/// Gets the parameter value.
		/// </summary>
		/// <remarks>
		/// Note: Values are NOT offset and gradient applied. For this use GetActualValue().
		/// </remarks>
		public override String GetValue()
		{
			return ArrayItem.SimpleDatatype.GetValue();
		}

		/// <summary>
		/// Gets the parameter actual value.
		/// </summary>
		public override String GetActualValue()
		{
			// The actual value is computed with no display format, offset 0 and gradient 1. The
			// array ref's scaling is never applied here.
			return ArrayItem.SimpleDatatype.GetActualValue(null, 0.0M, 1.0M);
		}

		/// <summary>
		/// Gets the parameter value formatted with applied display format and applied offset and gradient.
		/// </summary>
		public override String GetFormattedValue()
		{
			if (ArrayItem.SimpleDatatype is NumericType_t)
			{ // We have an numeric datatype here...
				// Only numeric datatypes receive the array ref's display format, offset and
				// gradient. Other datatypes return their plain value with no scaling.
				return (ArrayItem.SimpleDatatype as NumericType_t).GetFormattedValue(VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
			}

			// We have another datatype here
			return ArrayItem.SimpleDatatype.GetValue();
		}

		/// <summary>
		/// Gets the data storage value formatted with display format and offset and gradient.
		/// If this value should not be downloaded into the DeviceParameter> DataStorage element (sic!),
		/// just returns an empty string.
		/// </summary>
		public String GetDataStorageValue()
		{
			if (ArrayItem.SimpleDatatype is NumericType_t)
			{ // We have an numeric datatype here...
				// Numeric items are stored with the array ref's scaling. Other datatypes fall
				// through to the default values below.
				return (ArrayItem.SimpleDatatype as NumericType_t).GetDataStorageValue(VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
			}

			// We have another datatype here
			return ArrayItem.SimpleDatatype.GetDataStorageValue(null, 0.0M, 1.0M);
		}

		/// <summary>
		/// Attempts to set the value of this datatype as string with applied display format and offset and gradient; with the given string value.
		/// Returns true if the value has been set successfully.
		/// </summary>
		/// <remarks>
		/// Note: Values are NOT offset and gradient applied. For this use TrySetFormattedValue().
		/// </remarks>
		/// <param name="value">The new value as string.</param>
		public override Boolean TrySetValue(String value, out String errorMessage)
		{
			return ArrayItem.SimpleDatatype.TrySetValue(value, out errorMessage);
		}

		/// <summary>
		/// Attempts to set the value of this datatype as string with applied display format and offset and gradient; with the given string value.
		/// Returns true if the value has been set successfully.
		/// </summary>
		/// <param name="value">The new value as string.</param>
		public override Boolean TrySetFormattedValue(String value, out String errorMessage)
		{
			if (ArrayItem.SimpleDatatype is NumericType_t)
			{ // We have an numeric datatype here...
				// Numeric input is parsed through the array ref's display format, offset and
				// gradient. Any other datatype receives the string unchanged.
				return (ArrayItem.SimpleDatatype as NumericType_t).TrySetFormattedValue(value, out errorMessage, VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
			}

			// We have another datatype here
			return ArrayItem.SimpleDatatype.TrySetValue(value, out errorMessage);
		}

		/// <summary>
		/// Gets the unit code as string for this variable.
		/// </summary>
		public String GetUnit()
		{
			if (VariableRef.UnitCode != null)
				return VariableRef.UnitCode.Unit.ToString();
			else
				return String.Empty;
		}

		/// <summary>
		/// Checks if this value is in normal range, low high deviation.
		/// </summary>
		public ValueState GetValueState()
		{
			return ArrayItem.SimpleDatatype.GetValueState();
		}

		/// <summary>
		/// Gets the data storage value state of this model, indicating if this item is a device parameter stored in the data storage element with normal,
		/// low or high deviation or if it's not stored at all.
		/// </summary>
		public DataStorageValueState GetDataStorageValueState()
		{
			// Only variables that are both readable and writable, and not excluded, take part in
			// data storage. The array variable's rights decide this, not the item's subindex
			// access.
			if (!VariableRef.Variable.AccessRights.Read || !VariableRef.Variable.AccessRights.Write || VariableRef.Variable.ExcludedFromDataStorage)
				return DataStorageValueState.NotInDataStorage;

			return ArrayItem.SimpleDatatype.GetDataStorageValueState();
		}

		/// <summary>
		/// Gets the array item of this element.
		/// </summary>
		public ArrayItem_t GetArrayItem()
		{
			return ArrayItem;
		}

		/// <summary>
		/// Gets the underlying variable of this element.
		/// </summary>
		public Variable_t GetVariable()
		{
			return VariableRef.Variable;
		}

		/// <summary>
		/// Gets the gradient. Defaults to 1.0.
		/// </summary>
		public Decimal GetGradient()
		{
			return VariableRef.Gradient;
		}

		/// <summary>
		/// Gets the offset. Defaults to 0.
		/// </summary>
		public Decimal GetOffset()
		{
			return VariableRef.Offset;
		}

		/// <summary>
		/// Gets the buttons value.
		/// </summary>
		public Byte[] GetButtonValue()
		{
			// Array items are never buttons, so there is no button value.
			return null;
		}

		/// <summary>
		/// Gets the button name.
		/// </summary>
		public String GetButtonName()
		{
			return String.Empty;
		}

		/// <summary>
		/// Gets the display format. Defaults to null.
		/// </summary>
		public DisplayFormat_t GetDisplayFormat()
		{
			return VariableRef.DisplayFormat;
		}

		public override Datatypes.Datatype_t GetDatatype()
		{
			return ArrayItem.SimpleDatatype;
		}

		/// <summary>
		/// Returns a list of <see cref="SingleValueModel_t"/> instances of all single value datatypes of this model.
		/// </summary>
		/// <returns></returns>
		public override List<SingleValueModel_t> GetSingleValues()
		{
			Datatype_t datatype = GetDatatype();

			if (datatype is Datatypes.NumericType_t)
			{
				// The unformatted lists use no display format, offset 0 and gradient 1. The
				// formatted variants below use the array ref's values.
				return FormatSingleValues((Datatypes.NumericType_t)datatype, null, 0.0M, 1.0M);
			}

			return new List<SingleValueModel_t>();
		}

		/// <summary>
		/// Returns a list of <see cref="ValueRangeModel_t"/> instances of all value range datatypes of this model.
		/// </summary>
		/// <returns></returns>
		public override List<ValueRangeModel_t> GetValueRanges()
		{
			Datatype_t datatype = GetDatatype();

			if (datatype is Datatypes.NumericType_t)
			{
				return FormatValueRanges((Datatypes.NumericType_t)datatype, null, 0.0M, 1.0M);
			}

			return new List<ValueRangeModel_t>();
		}

		/// <summary>
		/// Returns a list of <see cref="SingleValueModel_t"/> instances of all single value datatypes of this model with applied display format and offset and gradient.
		/// </summary>
		/// <returns></returns>
		public override List<SingleValueModel_t> GetFormattedSingleValues()
		{
			Datatype_t datatype = GetDatatype();

			if (datatype is Datatypes.NumericType_t)
			{
				return FormatSingleValues((Datatypes.NumericType_t)datatype, GetDisplayFormat(), GetOffset(), GetGradient());
			}

			return new List<SingleValueModel_t>();
		}

		public override List<ValueRangeModel_t> GetFormattedValueRanges()
		{
			Datatype_t datatype = GetDatatype();

			if (datatype is Datatypes.NumericType_t)
			{
				return FormatValueRanges((Datatypes.NumericType_t)datatype, GetDisplayFormat(), GetOffset(), GetGradient());
			}

			return new List<ValueRangeModel_t>();
		}

		/// <summary>
		/// Checks if this array items' overlay is a direct parameter overlay.
		/// </summary>
		public Boolean IsDirectParameterOverlay()
		{
			return VariableRef.Variable is DirectParameterOverlay;
		}

		#region Constructor / Destructor

		/// <summary>
		/// variableRef and arrayItem are required because nearly every member dereferences them
		/// without a check. rootElement is stored as given and may be null.
		/// </summary>
		public ArrayItemModel_t(AbstractModelBase_t rootElement, VariableRef_t variableRef, ArrayItem_t arrayItem)
		{
			if (variableRef == null)
				throw new ArgumentNullException("variableRef");
			else if (arrayItem == null)
				throw new ArgumentNullException("arrayItem");
			
			// set some internal variables
			_root = rootElement;
			_arrayItem = arrayItem;

			_variableRef = variableRef;
		}

		#endregion
	}
}
