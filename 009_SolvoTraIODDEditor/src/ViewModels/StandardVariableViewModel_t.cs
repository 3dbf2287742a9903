/*
 * Wraps a standard variable reference for the editor. Most getters read through the reference's
 * Variable definition to produce display strings and visibility flags. Editable settings such as
 * the default value, fixed-length restriction and data-storage exclusion write straight into that
 * reference. The constructor also looks up the matching entry among the parsed standard
 * definitions by Id, and FixedLength and MaxLength depend on it. The view model keeps its own
 * lists of single values, value ranges and standard references. Reading StandardVariableModel
 * copies those lists back into the reference, so it must be read after editing has finished.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IODD_Editor.Views;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.ViewModels
{
	[Serializable]
	public class StandardVariableViewModel_t : ViewModelBase_t
	{
		private bool _isIncluded = false;
		private StdVariableRef_t _standardVariableModel = null;
		private Variable_t _originalStandardVariableModel = null;
		private bool _isVisible;
		private List<StdRecordItemRef_t> _stdRecordItemRefs = new List<StdRecordItemRef_t>();
		/// <summary>
		/// Reading this is not side-effect free: the getter rebuilds every list on the wrapped
		/// reference. Setting it replaces the reference used by all other properties.
		/// </summary>
		public StdVariableRef_t StandardVariableModel
		{
			set
			{
				_standardVariableModel = value;
			}
			get
			{
				// All five lists are cleared first so that repeated reads do not add the same
				// entries twice. After each read the reference mirrors exactly what the view model
				// collections hold.
				_standardVariableModel.SingleValues.Clear();
				_standardVariableModel.ValueRanges.Clear();
				_standardVariableModel.StdRecordItemRefs.Clear();
				_standardVariableModel.StdSingleValueRefs.Clear();
				_standardVariableModel.StdValueRangeRefs.Clear();

				_standardVariableModel.SingleValues.AddRange(SingleValues);
				_standardVariableModel.ValueRanges.AddRange(ValueRanges);
				_standardVariableModel.StdRecordItemRefs.AddRange(StdRecordItemRefs);
				_standardVariableModel.StdSingleValueRefs.AddRange(StdSingleValueRefs);
				_standardVariableModel.StdValueRangeRefs.AddRange(StdValueRangeRefs);

				return _standardVariableModel;
			}
		}
		public bool IsIncluded
		{
			get
			{
				return _isIncluded;
			}
			set
			{
				if (_isIncluded != value)
				{
					_isIncluded = value;
					this.OnPropertyChanged("IsIncluded");
				}
			}
		}
		public string Id
		{
			get
			{
				return _standardVariableModel.Id;
			}
			set
			{
				_standardVariableModel.Id = value;
			}
		}
		public bool Dynamic
		{
			get
			{
				return _standardVariableModel.Variable.Dynamic;
			}
		}
		public bool ModifiesOtherVariables
		{
			get
			{
				return _standardVariableModel.Variable.ModifiesOtherVariables;
			}
		}
		public string Index
		{
			get
			{
				// With Decimal the index is printed plainly; otherwise it becomes four hex digits.
				// For example, index 24 becomes "0x0018".
				if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Decimal)
					return _standardVariableModel.Variable.Index.ToString();
				return string.Format("0x{0}", _standardVariableModel.Variable.Index.ToString("X4"));
			}
		}
		public string DatatypeDescriptor
		{
			get
			{
				return _standardVariableModel.Variable.Datatype.GetTypeInfo();
			}
		}
		public string Name
		{
			get
			{
				return _standardVariableModel.Variable.Name.Value;
			}
		}
		public string DefaultValue
		{
			get
			{
				return _standardVariableModel.DefaultValue;
			}
			set
			{
				_standardVariableModel.DefaultValue = value;
				OnPropertyChanged("DefaultValue");
			}
		}
		public string FixedLength
		{
			get
			{
				// These lengths come from the definition found in the constructor, not from the
				// wrapped reference. If Find matched nothing, that field is null.
				if(this._originalStandardVariableModel.Datatype is Array_t)
				{
					return string.Format("{0} item", (_originalStandardVariableModel.Datatype as Array_t).Count.ToString());
				}
				return string.Format("{0} octet", _originalStandardVariableModel.Datatype.GetLength().ToString());
			}
		}
		public string MaxLength
		{
			get
			{
				if (this._originalStandardVariableModel.Datatype is Array_t)
				{
					return string.Format("{0} Item", (this._originalStandardVariableModel.Datatype as Array_t).Count.ToString());
				}
				return string.Format("{0} Byte", this._originalStandardVariableModel.Datatype.GetLength().ToString());
			}
		}
		public string FixedLengthRestriction
		{
			get
			{
				// An empty string means no restriction is set, and the setter below maps it back
				// to null.
				if (_standardVariableModel.FixedLengthRestriction.HasValue == false)
					return string.Empty;
				return _standardVariableModel.FixedLengthRestriction.Value.ToString();
			}
			set
			{
				// An empty or null input clears the restriction.
				if(string.IsNullOrEmpty(value) == false)
				{
					ushort value16;
					// Input that does not parse as a ushort leaves the old restriction in place
					// without an error. For example, "300" is stored, while "70000" or "abc"
					// change nothing.
					if(ushort.TryParse(value, out value16) == true)
					{
						_standardVariableModel.FixedLengthRestriction = value16;
					}
				}
				else
				{
					_standardVariableModel.FixedLengthRestriction = null;
				}
			}
		}
		public string Rights
		{
			get
			{
				// Read and write gives "RW", and read only gives "RO". Every other combination,
				// including neither flag set, is reported as "WO".
				if (_standardVariableModel.Variable.AccessRights.Read == true && _standardVariableModel.Variable.AccessRights.Write == true)
					return "RW";
				else
				if (_standardVariableModel.Variable.AccessRights.Read == true && _standardVariableModel.Variable.AccessRights.Write == false)
					return "RO";
				else
					return "WO";
			}
		}
		public Visibility IsFixedLengthSettingEnabled
		{
			get
			{
				// A fixed-length restriction is offered only for octet strings, strings and
				// arrays.
				if(_standardVariableModel.Variable.Datatype is OctetString_t
					|| _standardVariableModel.Variable.Datatype is String_t 
					|| _standardVariableModel.Variable.Datatype is Array_t )
				{
					return Visibility.Visible;
				}
				else
				{
					return Visibility.Collapsed;
				}
			}
		}

		public Visibility IsDefaultValueEnabled
		{
			get
			{
				// Records, process data unions and arrays have no single default value, so the
				// field is hidden for them.
				if (this._standardVariableModel.Variable.Datatype is Record_t 
					|| this._standardVariableModel.Variable.Datatype is ProcessDataUnion_t
					|| this._standardVariableModel.Variable.Datatype is Array_t)
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Property: ExcludedFromDataStorageSettingEnabled (Excluded From Data Storage:)
		/// </summary>
		public Visibility IsExcludedFromDataStorageSettingEnabled
		{
			get
			{
				// The Id is matched case-insensitively against the checker's list of variables
				// that may carry the exclusion attribute.
				if (VariableChecker.VariablesExcludedFromDataStorageAttribute.Exists(x => x.Equals(this._standardVariableModel.Id, StringComparison.OrdinalIgnoreCase)))
					return Visibility.Visible;
				return Visibility.Collapsed;
			}
		}

		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					OnPropertyChanged("IsVisible");
				}
			}
		}
		public bool ExcludedFromDataStorage
		{
			set
			{
				_standardVariableModel.ExcludedFromDataStorage = value;
				OnPropertyChanged("ExcludedFromDataStorage");
			}
			get
			{
				return _standardVariableModel.ExcludedFromDataStorage;
			}
		}
		public bool HasProperties
		{
			get
			{
				// True if at least one of the three optional settings is shown, so the view has
				// something to display.
				return (IsExcludedFromDataStorageSettingEnabled == Visibility.Visible
					|| IsDefaultValueEnabled == Visibility.Visible
					|| IsFixedLengthSettingEnabled == Visibility.Visible);
			}
		}
		/// <summary>
		/// These collections are the source that StandardVariableModel copies from on every read.
		/// They start empty and are filled by callers or subclasses.
		/// </summary>
		public List<StdRecordItemRef_t> StdRecordItemRefs
		{
			get
			{
				return _stdRecordItemRefs;
			}
			set
			{
				_stdRecordItemRefs = value;
			}
		}
		public ObservableCollection<SingleValue_t> SingleValues { get; set; } = new ObservableCollection<SingleValue_t>();
		public ObservableCollection<StdSingleValueRef_t> StdSingleValueRefs { get; set; } = new ObservableCollection<StdSingleValueRef_t>();
		public ObservableCollection<ValueRange_t> ValueRanges { get; set; } = new ObservableCollection<ValueRange_t>();
		public ObservableCollection<StdValueRangeRef_t> StdValueRangeRefs { get; set; } = new ObservableCollection<StdValueRangeRef_t>();

		public StandardVariableViewModel_t(StdVariableRef_t stdVariable)
		{
			if (stdVariable == null)
				throw new ArgumentNullException("stdVariable");
			_standardVariableModel = stdVariable;
			// Finds the standard definition with the same Id using exact string equality.
			// List.Find gives null when nothing matches.
			_originalStandardVariableModel = StandardDefinitionsParser_t.StandardVariables.Find(item => item.Id.Equals(stdVariable.Id));
		}
	}
}
