using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IOLink.IODD.Models
{
	/// <summary>
	/// A model that represents an array item, which is a parameter that is part of an array. Used in a tree element model.
	/// </summary>
	[Serializable()]
	public sealed class ProcessArrayItemDataModel_t
		: AbstractParameterBase_t, ITreeElement, IDisplayFormat
	{
		#region Members

		/// <summary>
		/// The <see cref="Types.ArrayItem_t"/> that holds this element.
		/// </summary>
		private ArrayItem_t _arrayItem;

		/// <summary>
		/// The <see cref="Types.ProcessDataInfo_t"/> that holds this element.
		/// </summary>
		private ProcessDataInfo_t _processDataInfo;

		/// <summary>
		/// The <see cref="AbstractModelBase_t"/> that is the hierarchical root of this element.
		/// </summary>
		private AbstractModelBase_t _root;

		#endregion

		#region Getter / Setter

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
		/// Gets the process data info.
		/// </summary>
		public ProcessDataInfo_t ProcessDataInfo
		{
			get
			{
				return _processDataInfo;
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
		/// We've finally reached the bottom of the tree, so us elements can not be expanded nor do they have childs.
		/// </summary>
		public Boolean CanExpand()
		{
			return false;
		}
		
		/// <summary>
		/// Gets the access rights of this parameter; always returns NotGiven.
		/// </summary>
		public override Types.Access GetAccessRights()
		{
			// Process data array items carry no access rights of their own, so NotGiven is
			// reported for every item.
			return Types.Access.NotGiven;
		}

		/// <summary>
		/// Gets the parameter value formatted with applied display format and applied offset and gradient using ProcessDataInfo.
		/// </summary>
		public override String GetFormattedValue()
		{
			// Scaling comes from the optional ProcessDataInfo. Without it, numeric values use no
			// display format, offset 0 and gradient 1; other datatypes return their plain value.
			if (ProcessDataInfo != null)
			{
				if (ArrayItem.SimpleDatatype is NumericType_t)
				{ // We have an numeric datatype here...
					return (ArrayItem.SimpleDatatype as NumericType_t).GetFormattedValue(ProcessDataInfo.DisplayFormat, ProcessDataInfo.Offset, ProcessDataInfo.Gradient);
				}
			}

			// No process data info, so use default values or we have another datatype here
			if (ArrayItem.SimpleDatatype is NumericType_t)
			{ // We have an numeric datatype here...
				return (ArrayItem.SimpleDatatype as NumericType_t).GetFormattedValue(null, 0.0M, 1.0M);
			}

			// We have another datatype here
			return ArrayItem.SimpleDatatype.GetValue();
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
			if (ArrayItem.SimpleDatatype is NumericType_t)
			{ // We have an numeric datatype here...
				// Numeric input is parsed as a formatted value with the default scaling.
				// ProcessDataInfo is deliberately not applied, which matches GetValue.
				return (ArrayItem.SimpleDatatype as NumericType_t).TrySetFormattedValue(value, out errorMessage, null, 0.0M, 1.0M);
			}

			// We have another datatype here
			return ArrayItem.SimpleDatatype.TrySetValue(value, out errorMessage);
		}

		/// <summary>
		/// Attempts to set the value of this datatype as string with applied display format and offset and gradient from the
		/// assigned ProcessDataInfo; with the given string value.
		/// Returns true if the value has been set successfully.
		/// </summary>
		/// <param name="value">The new value as string.</param>
		public override Boolean TrySetFormattedValue(String value, out String errorMessage)
		{
			if (ProcessDataInfo != null)
			{
				if (ArrayItem.SimpleDatatype is NumericType_t)
				{ // We have an numeric datatype here...
					// Same fallback order as GetFormattedValue: ProcessDataInfo scaling when
					// present, then the defaults, then the plain TrySetValue for other datatypes.
					return (ArrayItem.SimpleDatatype as NumericType_t).TrySetFormattedValue(value, out errorMessage, ProcessDataInfo.DisplayFormat, ProcessDataInfo.Offset, ProcessDataInfo.Gradient);
				}
			}

			// No process data info, so use default values or we have another datatype here
			if (ArrayItem.SimpleDatatype is NumericType_t)
			{ // We have an numeric datatype here...
				return (ArrayItem.SimpleDatatype as NumericType_t).TrySetFormattedValue(value, out errorMessage, null, 0.0M, 1.0M);
			}

			// We have another datatype here
			return ArrayItem.SimpleDatatype.TrySetValue(value, out errorMessage);
		}

		/// <summary>
		/// Gets the name of this parameter.
		/// </summary>
		public override String GetName()
		{
			// The subindex is inserted into the localized format string, in the same way as for
			// parameter array items.
			return String.Format(Resources.TextResource.processArrayItemDataString, ArrayItem.Subindex.ToString());
		}

		/// <summary>
		/// Gets the description of this parameter.
		/// </summary>
		public override String GetDescription()
		{
			return Resources.TextResource.processArrayItemDataGetDescriptionString;
		}

		/// <summary>
		/// Get the type as string.
		/// </summary>
		public override String GetTypeInfo()
		{
			return ArrayItem.SimpleDatatype.GetTypeInfo();
		}

		public override String GetTypeAdditionalInfo()
		{
			return ArrayItem.SimpleDatatype.GetTypeAdditionalInfo();
		}
		
		/// <summary>
		/// Gets the unit code as string for this variable.
		/// </summary>
		public String GetUnit()
		{
			// The unit is empty when there is no ProcessDataInfo or when it has no unit code.
			if (ProcessDataInfo != null)
			{
				if (ProcessDataInfo.UnitCode != null)
					return ProcessDataInfo.UnitCode.Unit;
			}

			return String.Empty;
		}

		/// <summary>
		/// Gets the parameter value formatted without display format and with default offset and gradient.
		/// </summary>
		public override String GetValue()
		{
			// Numeric values go through GetFormattedValue with the default scaling instead of the
			// datatype's GetValue. Other datatypes return the datatype's own value.
			if (ArrayItem.SimpleDatatype is NumericType_t)
			{ // We have an numeric datatype here...
				return (ArrayItem.SimpleDatatype as NumericType_t).GetFormattedValue(null, 0.0M, 1.0M);
			}

			// We have another datatype here
			return ArrayItem.SimpleDatatype.GetValue();
		}

		/// <summary>
		/// Gets the parameter actual value.
		/// </summary>
		public override String GetActualValue()
		{
			return ArrayItem.SimpleDatatype.GetActualValue(null, 0.0M, 1.0M);
		}

		/// <summary>
		/// Used to determine if this element is a button.
		/// </summary>
		public Boolean IsButton()
		{
			return false;
		}

		/// <summary>
		/// Arrays are always visible.
		/// </summary>
		public Boolean IsVisible()
		{
			return true;
		}

		/// <summary>
		/// By default we don't have childs....
		/// </summary>
		public List<AbstractModelBase_t> Childs()
		{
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
		/// Gets the gradient from the process data info. Defaults to 1.
		/// </summary>
		public Decimal GetGradient()
		{
			// These defaults (gradient 1, offset 0, no display format) match the fallback branches
			// above. Keep them aligned so the formatted lists agree with GetFormattedValue.
			if (ProcessDataInfo != null)
				return ProcessDataInfo.Gradient;

			return 1.0M;
		}

		/// <summary>
		/// Gets the offset from the process data info. Defaults to 0.
		/// </summary>
		public Decimal GetOffset()
		{
			if (ProcessDataInfo != null)
				return ProcessDataInfo.Offset;

			return 0.0M;
		}

		/// <summary>
		/// Gets the display format from the process data info. Defaults to null.
		/// </summary>
		public DisplayFormat_t GetDisplayFormat()
		{
			if (ProcessDataInfo != null)
				return ProcessDataInfo.DisplayFormat;

			return null;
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
				return FormatSingleValues((Datatypes.NumericType_t) datatype, null, 0.0M, 1.0M);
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
				return FormatValueRanges((Datatypes.NumericType_t) datatype, null, 0.0M, 1.0M);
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
				// The getters apply ProcessDataInfo when present and the defaults otherwise, so
				// these lists match GetFormattedValue.
				return FormatSingleValues((Datatypes.NumericType_t) datatype, GetDisplayFormat(), GetOffset(), GetGradient());
			}
			
			return new List<SingleValueModel_t>();
		}

		/// <summary>
		/// Returns a list of <see cref="ValueRangeModel_t"/> instances of all value range datatypes of this model with applied display format and offset and gradient.
		/// </summary>
		/// <returns></returns>
		public override List<ValueRangeModel_t> GetFormattedValueRanges()
		{
			Datatype_t datatype = GetDatatype();
			
			if (datatype is Datatypes.NumericType_t)
			{
				return FormatValueRanges((Datatypes.NumericType_t) datatype, GetDisplayFormat(), GetOffset(), GetGradient());
			}
			
			return new List<ValueRangeModel_t>();
		}

		#region Constructor / Destructor

		/// <summary>
		/// arrayItem is required. processDataInfo is optional; when it is null, every member falls
		/// back to the default scaling.
		/// </summary>
		public ProcessArrayItemDataModel_t(AbstractModelBase_t rootElement, ArrayItem_t arrayItem, ProcessDataInfo_t processDataInfo = null)
		{
			if (arrayItem == null)
				throw new ArgumentNullException("arrayItem");
			
			// set some internal variables
			_root = rootElement;
			_arrayItem = arrayItem;
			_processDataInfo = processDataInfo;
		}

		#endregion
	}
}
