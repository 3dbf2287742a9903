using System;
using System.Linq;
using System.Collections.Generic;
using SolvoTra.IOLink.Resources;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Models
{
    /// <summary>
    /// Tree model for one variable reference. Children are built once in the constructor, except
    /// for process data variables marked DynamicType, which rebuild them on every Childs() call.
    /// </summary>
    [Serializable]
	public sealed class VariableModel_t : AbstractParameterBase_t, ITreeElement, IDisplayFormat
	{
		/// <summary>
		/// Variable reference.
		/// </summary>
		private VariableRef_t _variableRef;

		/// <summary>
		/// List of all child elements.
		/// </summary>
		private List<AbstractModelBase_t> _childs;

		/// <summary>
		/// Root element reference.
		/// </summary>
		private AbstractModelBase_t _root;

		/// <summary>
		/// Set only in the constructor: true for V_ProcessDataInput/Output whose union had no
		/// ProcessDataInOut at that time. It is never updated afterwards.
		/// </summary>
		private bool _dynamicType;

		/// <summary>
		/// Get variable reference object.
		/// </summary>
		public VariableRef_t VariableRef
		{
			get
			{
				return _variableRef;
			}
		}

		public bool DynamicType
		{
			get
			{
				return _dynamicType;
			}
		}

		/// <summary>
		/// Index.
		/// </summary>
		public ushort Index
		{
			get
			{
				return VariableRef.Variable.Index;
			}
		}

		/// <summary>
		/// Get subindex.
		/// </summary>
		public byte Subindex
		{
			get
			{
				// Always 0 for this model, whatever the datatype.
				return 0;
			}
		}

		/// <summary>
		/// Get raw data of variable.
		/// </summary>
		/// <returns>Raw data or null.</returns>
		public byte[] GetRawValue()
		{
			// Null when the variable has no datatype.
			if (VariableRef.Variable.Datatype != null)
			{
				return VariableRef.Variable.Datatype.GetRawValue();
			}
			return null;
		}

		public bool CanExpand()
		{
			if (DynamicType)
			{
				// This cast holds because DynamicType is only set for the two process data ids,
				// whose datatype the constructor already cast to ProcessDataUnion_t.
				// ProcessDataInOut was null at construction, so it is tested again here.
				ProcessDataUnion_t pdUnion = (ProcessDataUnion_t)VariableRef.Variable.Datatype;
				return ((pdUnion.ProcessDataInOut != null) && (pdUnion.ProcessDataInOut.Datatype is ComplexDatatype_t));
			}
			else
			{
				return (_childs.Count > 0);
			}
		}

		public AbstractModelBase_t GetRoot()
		{
			return _root;
		}

		public override bool CanRead()
		{
			Access rights = GetAccessRights();
			// HasFlag is true when all bits of ReadOnly are set, so any combined Access value
			// containing those bits also counts as readable.
			if (rights.HasFlag(Access.ReadOnly))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override bool CanWrite()
		{
			Access rights = GetAccessRights();
			// Same rule as CanRead: any value containing the WriteOnly bits counts as writable.
			if (rights.HasFlag(Access.WriteOnly))
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		public List<AbstractModelBase_t> Childs()
		{
			if (DynamicType)
			{
				// The same list instance is cleared and refilled, so a list returned earlier
				// changes as well. ProcessDataInOut must be non-null here; CanExpand tests this.
				_childs.Clear();
				ProcessDataUnion_t pdUnion = (ProcessDataUnion_t)VariableRef.Variable.Datatype;
				InitializeChilds(pdUnion.ProcessDataInOut.Datatype as ComplexDatatype_t);
			}

			return _childs;
		}

		/// <summary>
		/// Get type info.
		/// Content depends on RecordItem type.
		/// </summary>
		/// <returns>Type info string or empty string.</returns>
		public override string GetTypeInfo()
		{
			if (VariableRef.Variable != null)
			{
				return VariableRef.Variable.Datatype.GetTypeInfo();
			}
			return string.Empty;
		}

		/// <summary>
		/// Get additional type info.
		/// Content depends on RecordItem type.
		/// </summary>
		/// <returns>Type info string or empty string.</returns>
		public override string GetTypeAdditionalInfo()
		{
			if (VariableRef.Variable != null)
			{
				return VariableRef.Variable.Datatype.GetTypeAdditionalInfo();
			}
			return string.Empty;
		}

		/// <summary>
		/// Get associated variable node.
		/// </summary>
		/// <returns>Variable node.</returns>
		public Variable_t GetVariable()
		{
			return VariableRef.Variable;
		}

		#region IModel implementation.

		/// <summary>
		/// Get variable name.
		/// </summary>
		/// <returns>Variable name.</returns>
		public override string GetName()
		{
			return (VariableRef.Variable.Name.Value);
		}

		/// <summary>
		/// Get description.
		/// </summary>
		/// <returns>Description text or empty string if there is no description node.</returns>
		public override string GetDescription()
		{
			if (VariableRef.Variable.Description != null)
			{
				return VariableRef.Variable.Description.Value;
			}
			// Without a Description node a fixed resource text is returned, not an empty string.
			return TextResource.variableGetDescriptionString;
		}

		/// <summary>
		/// Get variable access rights.
		/// </summary>
		/// <returns>Access rights.</returns>
		public override Access GetAccessRights()
		{
			// A restriction on the reference overrides the variable's own rights only when
			// IsRestricted is set.
			if (VariableRef.AccessRightRestriction != null)
			{
				if (VariableRef.AccessRightRestriction.IsRestricted)
				{
					return VariableRef.AccessRightRestriction.GetAccessRightsDescription();
				}
			}

			return VariableRef.Variable.AccessRights.GetAccessRightsDescription();
		}

		/// <summary>
		/// Get variable visibility state.
		/// </summary>
		/// <returns>true if visible, otherwise false.</returns>
		public bool IsVisible()
		{
			return true;
		}

		/// <summary>
		/// Get unit.
		/// </summary>
		/// <returns>Unit string or empty string.</returns>
		public string GetUnit()
		{
			if (VariableRef.UnitCode != null)
			{
				string unitString = VariableRef.UnitCode.Unit.ToString();
				return unitString;
			}
			return string.Empty;
		}

		/// <summary>
		/// Get variable value.
		/// </summary>
		/// <returns>Variable value, empty string if this is a composite datatype.</returns>
		public override string GetValue()
		{
			SimpleDatatype_t sdt = VariableRef.Variable.Datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				return sdt.GetValue();
			}
			else
			{
				return GetDatatypeValue(VariableRef.Variable.Datatype);
			}
		}

		/// <summary>
		/// Get (transmitted) variable value without format string.
		/// </summary>
		/// <returns>(Transmitted) variable value, empty string if value is not available.</returns>
		public override string GetActualValue()
		{
			SimpleDatatype_t sdt = VariableRef.Variable.Datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				// Raw value: no display format, offset 0 and gradient 1. Complex datatypes give an
				// empty string here, unlike GetValue.
				return sdt.GetActualValue(null, 0M, 1M);
			}
			return string.Empty;
		}

		/// <summary>
		/// Set actual value.
		/// </summary>
		/// <param name="value">Value to be set.</param>
		/// <param name="errorMessage">Error message in case of invalid value.</param>
		/// <returns>True if operation was successful, otherwise false.</returns>
		public override bool TrySetValue(string value, out string errorMessage)
		{
			errorMessage = string.Empty;
			SimpleDatatype_t sdt = VariableRef.Variable.Datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				return sdt.TrySetValue(value, out errorMessage);
			}
			else
			{
				return SetDatatypeValue(VariableRef.Variable.Datatype, value, out errorMessage);
			}
		}

		/// <summary>
		/// Set formatted value.
		/// </summary>
		/// <param name="value">Formatted value.</param>
		/// <param name="errorMessage">Error message in case of failure.</param>
		/// <returns>True if operation was successful, otherwise false.</returns>
		public override bool TrySetFormattedValue(string value, out string errorMessage)
		{
			errorMessage = string.Empty;
			SimpleDatatype_t sdt = VariableRef.Variable.Datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				NumericType_t nt = sdt as NumericType_t;
				if (nt != null)
				{
					// Only numeric types apply the reference's display format, offset and
					// gradient. Other simple types are set via TrySetValue without scaling.
					return nt.TrySetFormattedValue(value, out errorMessage, VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
				}
				else {
					return sdt.TrySetValue(value, out errorMessage);
				}
			}
			else
			{
				return SetFormattedDatatypeValue(VariableRef.Variable.Datatype, value, out errorMessage);
			}
		}

		/// <summary>
		/// Get formatted value.
		/// </summary>
		/// <returns>Transmitted data represented as formatted text string.</returns>
		public override string GetFormattedValue()
		{
			SimpleDatatype_t sdt = VariableRef.Variable.Datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				NumericType_t nt = sdt as NumericType_t;
				if (nt != null)
				{
					return nt.GetFormattedValue(VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
				}
				else {
					return sdt.GetValue();
				}
			}
			else
			{
				return GetFormattedDatatypeValue(VariableRef.Variable.Datatype);
			}
		}

		/// <summary>
		/// Value prepared for Data Storage upload. 
		/// </summary>
		/// <returns>Data storage value or appropriate value for unsupported cases.</returns>
		public string GetDataStorageValue()
		{
			SimpleDatatype_t sdt = VariableRef.Variable.Datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				NumericType_t nt = sdt as NumericType_t;
				if (nt != null)
				{
					return nt.GetDataStorageValue(VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
				}
				else
				{
					// Non-numeric simple types use no display format and neutral scaling.
					return sdt.GetDataStorageValue(null, 0M, 1M);
				}
			}
			else
			{
				// Only a simple datatype held directly by the variable yields a value. Unions are
				// not unwrapped here, so they also give an empty string.
				return string.Empty;
			}
		}

		public ValueState GetValueState()
		{
			return VariableRef.Variable.Datatype.GetValueState();
		}

		public DataStorageValueState GetDataStorageValueState()
		{
			// Only variables that are readable, writable and not excluded take part in data
			// storage. All others report NotInDataStorage without asking the datatype.
			if (VariableRef.Variable.AccessRights.Read == true && VariableRef.Variable.AccessRights.Write == true && VariableRef.Variable.ExcludedFromDataStorage == false)
			{
				return VariableRef.Variable.Datatype.GetDataStorageValueState();
			}

			return DataStorageValueState.NotInDataStorage;
		}

		public decimal GetGradient()
		{
			return VariableRef.Gradient;
		}

		public decimal GetOffset()
		{
			return VariableRef.Offset;
		}

		public DisplayFormat_t GetDisplayFormat()
		{
			return VariableRef.DisplayFormat;
		}

		public override SolvoTra.IOLink.IODD.Datatypes.Datatype_t GetDatatype()
		{
			// A union is unwrapped to its ProcessDataInOut datatype. Null is returned when that is
			// missing, so callers must test for null.
			if (VariableRef.Variable.Datatype is ProcessDataUnion_t)
			{
				ProcessDataUnion_t pd = VariableRef.Variable.Datatype as ProcessDataUnion_t;
				if (pd != null)
				{
					if (pd.ProcessDataInOut != null)
					{
						return pd.ProcessDataInOut.Datatype;
					}
				}
				return null;
			}
			else
			{
				return VariableRef.Variable.Datatype;
			}
		}

		public override List<SingleValueModel_t> GetSingleValues()
		{
			Datatype_t dt = GetDatatype();
			if (dt != null)
			{
				if (dt is NumericType_t)
				{
					// Unformatted lists use no display format, offset 0 and gradient 1. The
					// Formatted variants apply the reference's scaling instead.
					return FormatSingleValues(dt as NumericType_t, null, 0M, 1M);
				}
			}
			return new List<SingleValueModel_t>();
		}

		public override List<ValueRangeModel_t> GetValueRanges()
		{
			Datatype_t dt = GetDatatype();
			if (dt != null)
			{
				if (dt is NumericType_t)
				{
					return FormatValueRanges(dt as NumericType_t, null, 0M, 1M);
				}
			}
			return new List<ValueRangeModel_t>();
		}

		public override List<SingleValueModel_t> GetFormattedSingleValues()
		{
			Datatype_t dt = GetDatatype();
			if (dt != null)
			{
				if (dt is NumericType_t)
				{
					return FormatSingleValues(dt as NumericType_t, GetDisplayFormat(), GetOffset(), GetGradient());
				}
			}
			return new List<SingleValueModel_t>();
		}

		public override List<ValueRangeModel_t> GetFormattedValueRanges()
		{
			Datatype_t dt = GetDatatype();
			if (dt != null)
			{
				if (dt is NumericType_t)
				{
					return FormatValueRanges(dt as NumericType_t, GetDisplayFormat(), GetOffset(), GetGradient());
				}
			}
			return new List<ValueRangeModel_t>();
		}

		public bool IsDirectParameterOverlay()
		{
			return (VariableRef.Variable is DirectParameterOverlay);
		}
		#endregion IModel implementation.

		/// <summary>
		/// Allocate all resources.
		/// </summary>
		private void AllocateResources()
		{
			_childs = new List<AbstractModelBase_t>();
		}

		/// <summary>
		/// Set value for given datatype.
		/// </summary>
		/// <param name="datatype">Datatype to be set.</param>
		/// <param name="value">Value to be set.</param>
		/// <param name="errorMessage">Error message in case of error.</param>
		/// <returns>True if operation was successful, otherwise false.</returns>
		private bool SetDatatypeValue(Datatype_t datatype, string value, out string errorMessage)
		{
			errorMessage = string.Empty;
			SimpleDatatype_t sdt = datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				return sdt.TrySetValue(value, out errorMessage);
			}
			else
			{
				// Recurses through unions until a simple datatype is reached. Records, arrays and
				// a union without ProcessDataInOut return false with an empty message.
				ProcessDataUnion_t pdUnion = datatype as ProcessDataUnion_t;
				if (pdUnion != null)
				{
					if (pdUnion.ProcessDataInOut != null)
					{
						return SetDatatypeValue(pdUnion.ProcessDataInOut.Datatype, value, out errorMessage);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Get value for given datatype.
		/// </summary>
		/// <param name="datatype">Datatype to be read.</param>
		/// <returns>Value from current datatype.</returns>
		private string GetDatatypeValue(Datatype_t datatype)
		{
			SimpleDatatype_t sdt = datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				return sdt.GetValue();
			}
			else
			{
				// Same unwrapping as SetDatatypeValue; an unresolvable datatype gives an empty
				// string.
				ProcessDataUnion_t pdUnion = datatype as ProcessDataUnion_t;
				if (pdUnion != null)
				{
					if (pdUnion.ProcessDataInOut != null)
					{
						return GetDatatypeValue(pdUnion.ProcessDataInOut.Datatype);
					}
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Get formatted value for given datatype.
		/// </summary>
		/// <param name="datatype">Datatype to be read.</param>
		/// <returns>Value from given datatype.</returns>
		private string GetFormattedDatatypeValue(Datatype_t datatype)
		{
			SimpleDatatype_t sdt = datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				NumericType_t nt = sdt as NumericType_t;
				if (nt != null)
				{
					// The outer reference's display format, offset and gradient are applied even
					// when reached through a union.
					return nt.GetFormattedValue(VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
				}
				else
				{
					return sdt.GetValue();
				}
			}
			else
			{
				ProcessDataUnion_t pdUnion = datatype as ProcessDataUnion_t;
				if (pdUnion != null)
				{
					if (pdUnion.ProcessDataInOut != null)
					{
						return GetFormattedDatatypeValue(pdUnion.ProcessDataInOut.Datatype);
					}
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Set formatted value for given datatype.
		/// </summary>
		/// <param name="datatype">Datatype to be set with formatted value.</param>
		/// <param name="value">Value to be set.</param>
		/// <param name="errorMessage">Error message in case of error.</param>
		/// <returns>True if operation was successful, otherwise false.</returns>
		private bool SetFormattedDatatypeValue(Datatype_t datatype, string value, out string errorMessage)
		{
			SimpleDatatype_t sdt = datatype as SimpleDatatype_t;
			if (sdt != null)
			{
				NumericType_t nt = sdt as NumericType_t;
				if (nt != null)
				{
					return nt.TrySetFormattedValue(value, out errorMessage, VariableRef.DisplayFormat, VariableRef.Offset, VariableRef.Gradient);
				}
				else
				{
					return sdt.TrySetValue(value, out errorMessage);
				}
			}
			else
			{
				ProcessDataUnion_t pdUnion = datatype as ProcessDataUnion_t;
				if (pdUnion != null)
				{
					if (pdUnion.ProcessDataInOut != null)
					{
						return SetFormattedDatatypeValue(pdUnion.ProcessDataInOut.Datatype, value, out errorMessage);
					}
				}
				// errorMessage is an out parameter and must be assigned on this path too; empty
				// text carries no specific reason.
				errorMessage = string.Empty;
				return false;
			}
		}

		/// <summary>
		/// Appends without clearing, so Childs() clears first. A null or other complex datatype
		/// adds nothing.
		/// </summary>
		private void InitializeChilds(ComplexDatatype_t complexDatatype)
		{
			if (complexDatatype != null)
			{
				Array_t arrayModel = complexDatatype as Array_t;
				if (arrayModel != null)
				{
					foreach (ArrayItem_t arrayItem in arrayModel.Items)
					{
						// Array items share this VariableRef, while record items get a new
						// RecordItemRef_t bound to the variable.
						_childs.Add(new ArrayItemModel_t(this, VariableRef, arrayItem));
					}
				}
				else
				{
					Record_t recordModel = complexDatatype as Record_t;
					if (recordModel != null)
					{
						foreach (RecordItem_t record in recordModel.RecordItems)
						{
							_childs.Add(new RecordItemModel_t(this, new RecordItemRef_t(VariableRef.Variable, record)));
						}
					}
				}
			}
		}

		public VariableModel_t(AbstractModelBase_t rootElement, VariableRef_t variableRef)
		{
			// Allocated before anything else so _childs exists before InitializeChilds runs.
			AllocateResources();
			if (variableRef == null)
			{
				throw new ArgumentNullException("variableRef");
			}
			_root = rootElement;
			_variableRef = variableRef;
			// For these two ids the datatype must be ProcessDataUnion_t; any other type makes the
			// cast throw InvalidCastException.
			if ((variableRef.Variable.Id.Equals("V_ProcessDataInput")) || (variableRef.Variable.Id.Equals("V_ProcessDataOutput")))
			{
				// Dynamic when the union has no ProcessDataInOut yet. Children are then built in
				// Childs(), not here.
				_dynamicType = (((ProcessDataUnion_t)variableRef.Variable.Datatype).ProcessDataInOut == null);
			}

			if (!DynamicType)
			{
				ComplexDatatype_t complexDatatype = null;

				// check if datatype is ProcessDataUnion (V_ProcessDataInput or V_ProcessDataOutput)
				if (variableRef.Variable.Datatype is ProcessDataUnion_t)
				{
					// Children come from the union's inner datatype. A simple inner datatype makes
					// the cast yield null and gives no children.
					complexDatatype = ((ProcessDataUnion_t)variableRef.Variable.Datatype).ProcessDataInOut.Datatype as ComplexDatatype_t;
				}
				else
				{
					complexDatatype = variableRef.Variable.Datatype as ComplexDatatype_t;
				}
				// A null complexDatatype, as for simple types, leaves the child list empty.
				InitializeChilds(complexDatatype);
			}
		}
	}
}
