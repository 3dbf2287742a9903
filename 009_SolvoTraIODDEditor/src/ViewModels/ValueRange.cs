/*
 * Provides editors for single values of numeric datatypes. A base view model holds the value and
 * its datatype and adds, removes and sorts entries in the datatype's SingleValues list. Sealed
 * subclasses for unsigned, signed and float types forward Value, SValue and Name to a wrapped
 * SingleValue_t and validate input. Value throws on bad input, while SValue ignores it. The
 * factory picks the subclass that matches the datatype's runtime type and falls back to the base
 * class otherwise.
 */
using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.ViewModels
{
	[Serializable]
	public class SingleValueViewModel_t : ViewModelBase_t
	{
		/// <summary>
		/// Unlike IsIncluded on the standard variable view model, this setter raises the change
		/// notification even when the value is unchanged.
		/// </summary>
		private bool _isIncluded = false;

		/// <summary>
		/// In the base class these are plain stored properties. The sealed subclasses override them
		/// to read and write a wrapped SingleValue_t instead.
		/// </summary>
		public virtual SingleValue_t SingleValue { get; set; }
		public virtual NumericType_t Datatype { get; set; }
		public virtual string Value { get; set; }
		public virtual string SValue { get; set; }
		public virtual string Name { get; set; } // the name of the single value
		public bool IsIncluded
		{
			get
			{
				return _isIncluded;
			}
			set
			{
				_isIncluded = value;
				this.OnPropertyChanged("IsIncluded");
			}
		}

		public virtual void RemoveSingleValue(SingleValue_t singleValue)
		{
			// The datatype is tested in the order unsigned, signed, float. If it is none of these,
			// the call does nothing. The same dispatch is used by AddSingleValue and
			// SortSingleValues.
			if (Datatype as UInteger_t != null)
				(Datatype as UInteger_t).SingleValues.Remove(singleValue);
			else
			if (Datatype as Integer_t != null)
				(Datatype as Integer_t).SingleValues.Remove(singleValue);
			else
			if (Datatype as Float32_t != null)
				(Datatype as Float32_t).SingleValues.Remove(singleValue);
		}
		public virtual void AddSingleValue(SingleValue_t singleValue)
		{
			if (Datatype as UInteger_t != null)
				(Datatype as UInteger_t).SingleValues.Add(singleValue);
			else
			if (Datatype as Integer_t != null)
				(Datatype as Integer_t).SingleValues.Add(singleValue);
			else
			if (Datatype as Float32_t != null)
				(Datatype as Float32_t).SingleValues.Add(singleValue);
		}
		public virtual void SortSingleValues()
		{
			// Sorting parses each stored string as a number, so "9" comes before "10", unlike
			// ordinal string order. It relies on every stored value being parseable for that type.
			if (Datatype as UInteger_t != null)
				(Datatype as UInteger_t).SingleValues.Sort((x, y) => x.ToUInt64().CompareTo(y.ToUInt64()));
			else
			if (Datatype as Integer_t != null)
				(Datatype as Integer_t).SingleValues.Sort((x, y) => x.ToInt64().CompareTo(y.ToInt64()));
			else
			if (Datatype as Float32_t != null)
				(Datatype as Float32_t).SingleValues.Sort((x, y) => x.ToFloat().CompareTo(y.ToFloat()));
		}
	}

	[Serializable]
	public sealed class UintSingleValueViewModel_t : SingleValueViewModel_t
	{
		private SingleValue_t _singleValueModel;

		public UintSingleValueViewModel_t() : base()
		{
			// A fresh empty model is created here, and an object initializer that sets SingleValue
			// afterwards replaces it.
			_singleValueModel = new SingleValue_t();
		}
		public UintSingleValueViewModel_t(SingleValue_t singleValue) : base()
		{
			_singleValueModel = singleValue;
		}

		public override SingleValue_t SingleValue
		{
			get
			{
				return _singleValueModel;
			}
			set
			{
				// Replacing the whole model raises notifications for Value and Name but not
				// SValue.
				_singleValueModel = value;
				OnPropertyChanged("Value");
				OnPropertyChanged("Name");
			}
		}
		public override string Value
		{
			get
			{
				return _singleValueModel.Value;
			}
			set
			{
                ulong ui64Value;

                /* If value starts with "0x" => Hexadecimal number */
                if (value.StartsWith("0x") && ulong.TryParse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out ui64Value))
                {
                    _singleValueModel.Value = ui64Value.ToString();
                    OnPropertyChanged("Value");
                }
				/* Regular unsigned integer number */
				else
                if (ulong.TryParse(value, out ui64Value))
				{
					_singleValueModel.Value = ui64Value.ToString();
					OnPropertyChanged("Value");
				}
				else
					throw new Exception("The input string was not in correct format, can't convert it to an unsigned integer.");
			}
		}
		public override string SValue
		{
			get
			{
				return _singleValueModel.Value;
			}
			// Same parsing as Value, but invalid input is silently ignored. SValue is always
			// notified, so a bound control refreshes back to the stored value.
			set
			{
                /**
                 * Store as
                 * - Absolute Number
                 */
                ulong i64Value;

                /* If value starts with "0x" => Hexadecimal number */
                if (value.StartsWith("0x") && ulong.TryParse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out i64Value))
                {
                    _singleValueModel.Value = i64Value.ToString();
                    OnPropertyChanged("Value");
                }
                /* Regular integer number */
                else
                if (ulong.TryParse(value, out i64Value))
					_singleValueModel.Value = i64Value.ToString();

				OnPropertyChanged("SValue");
			}
		}
		public override string Name
		{
			get
			{
				if (_singleValueModel.Name != null)
					return _singleValueModel.Name.Value;
				else
					return string.Empty;
			}
			set
			{
				// A TextRef is created before the empty check so the else branch always has an
				// object to write into. An empty or null name then removes the Name entirely.
				if (_singleValueModel.Name == null)
					_singleValueModel.Name = new TextRef_t();
				if (string.IsNullOrEmpty(value))
					_singleValueModel.Name = null;
				else
					_singleValueModel.Name.Value = value;
				OnPropertyChanged("Name");
			}
		}
	}

	[Serializable]
	public sealed class IntSingleValueViewModel_t : SingleValueViewModel_t
	{
		/// <summary>
		/// The inline initializer and the default constructor both create a new model, and the
		/// constructor's instance is the one kept.
		/// </summary>
		private SingleValue_t _singleValueModel = new SingleValue_t();

		public IntSingleValueViewModel_t() : base()
		{
			_singleValueModel = new SingleValue_t();
		}

		public IntSingleValueViewModel_t(SingleValue_t singleValue) : base()
		{
			_singleValueModel = singleValue;
		}

		public override SingleValue_t SingleValue
		{
			get
			{
				return _singleValueModel;
			}
			set
			{
				_singleValueModel = value;
				OnPropertyChanged("Value");
				OnPropertyChanged("Name");
			}
		}
		public override string Value
		{
			get
			{
				return _singleValueModel.Value;
			}
			set
			{
				Int64 i64Value = 0;

                /* If value starts with "0x" => Hexadecimal number */
                if (value.StartsWith("0x") && Int64.TryParse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out i64Value))
                {
                    _singleValueModel.Value = i64Value.ToString();
                    OnPropertyChanged("Value");
                }
				/* Regular intger number */
				else
				if (Int64.TryParse(value, out i64Value))
				{
					_singleValueModel.Value = i64Value.ToString();
					OnPropertyChanged("Value");
				}
				else
					throw new Exception("The input string was not in correct format, can't convert it to an integer.");
			}
		}
		public override string SValue
		{
			get
			{
				return _singleValueModel.Value;
			}
			set
			{
                /**
                * Store as
                * - Absolute Number
                */
                Int64 i64Value;

                /* If value starts with "0x" => Hexadecimal number */
                if (value.StartsWith("0x") && Int64.TryParse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out i64Value))
                {
                    _singleValueModel.Value = i64Value.ToString();
                    OnPropertyChanged("Value");
                }
                /* Regular intger number */
                else if (Int64.TryParse(value, out i64Value))
					_singleValueModel.Value = i64Value.ToString();

				OnPropertyChanged("SValue");
			}
		}
		public override string Name
		{
			get
			{
				if (_singleValueModel.Name != null)
					return _singleValueModel.Name.Value;
				else
					return string.Empty;
			}
			set
			{
				// As in the unsigned variant, clearing the name sets Name to null rather than
				// storing an empty text.
				if (_singleValueModel.Name == null)
					_singleValueModel.Name = new TextRef_t();
				if (string.IsNullOrEmpty(value))
					_singleValueModel.Name = null;
				else
					_singleValueModel.Name.Value = value;
				OnPropertyChanged("Name");
			}
		}
	}

	[Serializable]
	public sealed class FloatSingleValueViewModel_t : SingleValueViewModel_t
	{
		private SingleValue_t _singleValueModel = new SingleValue_t();

		public FloatSingleValueViewModel_t() : base()
		{
			_singleValueModel = new SingleValue_t();
		}
		public FloatSingleValueViewModel_t(SingleValue_t singleValue) : base()
		{
			_singleValueModel = singleValue;
		}

		public override SingleValue_t SingleValue
		{
			get
			{
				return _singleValueModel;
			}
			set
			{
				_singleValueModel = value;
				OnPropertyChanged("Value");
				OnPropertyChanged("Name");
			}
		}
		public override string Value
		{
			get
			{
				return _singleValueModel.Value;
			}
			set
			{
				float fValue = 0.0f;
				// The float is parsed with the invariant culture and no thousands separator.
				// "1.5e3" is accepted, but "1,5" throws.
				if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fValue))
				{
					// The input text is stored exactly as typed, not re-formatted from the parsed
					// float, so "1.50" stays "1.50".
					_singleValueModel.Value = value;
					OnPropertyChanged("Value");
				}
				else
					throw new Exception("The input string was not in correct format, can't convert it to a floating point number.");
			}
		}
		public override string SValue
		{
			get
			{
				return _singleValueModel.Value;
			}
			set
			{
				float fValue = 0.0f;
				// Invalid float text is ignored here, but SValue is still notified.
				if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fValue))
				{
					_singleValueModel.Value = value;
				}

				OnPropertyChanged("SValue");
			}
		}
		public override string Name
		{
			get
			{
				if (_singleValueModel.Name != null)
					return _singleValueModel.Name.Value;
				else
					return string.Empty;
			}
			set
			{
				if (_singleValueModel.Name == null)
					_singleValueModel.Name = new TextRef_t();
				if (string.IsNullOrEmpty(value))
					_singleValueModel.Name = null;
				else
					_singleValueModel.Name.Value = value;
				OnPropertyChanged("Name");
			}
		}
	}

    public static class SingleValueViewModelFactory
    {
        /// <summary>
        /// Each matching subclass starts with a new empty SingleValue_t. Any other NumericType_t
        /// gets the base view model, whose add, remove and sort calls then do nothing.
        /// </summary>
        public static SingleValueViewModel_t CreateViewModel(NumericType_t numericType)
        {
            if (numericType is UInteger_t)
                return new UintSingleValueViewModel_t() { Datatype = (UInteger_t)numericType };
            else if (numericType is Integer_t)
                return new IntSingleValueViewModel_t() { Datatype = (Integer_t)numericType };
            else if (numericType is Float32_t)
                return new FloatSingleValueViewModel_t() { Datatype = (Float32_t)numericType };

            return new SingleValueViewModel_t() { Datatype = numericType };
        }
		/// <summary>
		/// For datatypes other than the three handled ones, the returned base view model carries
		/// only Datatype. The given singleValue is not attached to it.
		/// </summary>
		public static SingleValueViewModel_t CreateViewModel(NumericType_t numericType, SingleValue_t singleValue)
		{
			if (numericType is UInteger_t)
				return new UintSingleValueViewModel_t() { Datatype = (UInteger_t)numericType, SingleValue = singleValue };
			else if (numericType is Integer_t)
				return new IntSingleValueViewModel_t() { Datatype = (Integer_t)numericType, SingleValue = singleValue };
			else if (numericType is Float32_t)
				return new FloatSingleValueViewModel_t() { Datatype = (Float32_t)numericType, SingleValue = singleValue };

			return new SingleValueViewModel_t() { Datatype = numericType };
		}
    }
}
