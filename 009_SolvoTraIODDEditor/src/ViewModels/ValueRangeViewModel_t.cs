/*
 * Binds IODD value ranges to editable text. The base class holds a range and its numeric datatype,
 * and adds, removes or sorts ranges in the datatype's own list, choosing UInteger_t, Integer_t or
 * Float32_t by runtime type. Two sealed subclasses wrap one ValueRange_t each and parse user input
 * as 64-bit unsigned or signed integers, storing it back as a decimal string. LowerValue and
 * UpperValue throw on bad input, while SLowerValue and SUpperValue write the same model fields but
 * silently ignore bad input. An empty Name removes the range's text reference.
 */
using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public class ValueRangeViewModel_t : ViewModelBase_t
    {
        /// <summary>
        /// Auto-properties in the base class. The subclasses below override ValueRange and the text
        /// properties but keep Datatype, which here is read only by the list methods.
        /// </summary>
        public virtual ValueRange_t ValueRange { get; set; }
        public virtual NumericType_t Datatype { get; set; }

        public virtual string LowerValue { get; set; }
        public virtual string UpperValue { get; set; }
        public virtual string SLowerValue { get; set; }
        public virtual string SUpperValue { get; set; }
        public virtual string Name { get; set; }

        /// <summary>
        /// Removes the range from the list of whichever of UInteger_t, Integer_t or Float32_t
        /// Datatype turns out to be. The types are tested in that order and the first match wins. A
        /// null or any other datatype leaves every list untouched, and Remove matches using
        /// ValueRange_t's default equality.
        /// </summary>
        public virtual void RemoveValueRange(ValueRange_t valueRange)
        {
            var isUint = Datatype as UInteger_t;
            if (isUint != null)
            {
                isUint.ValueRanges.Remove(valueRange);
                return;
            }

            var isInt = Datatype as Integer_t;
            if (isInt != null)
            {
                isInt.ValueRanges.Remove(valueRange);
                return;
            }

            var isFloat32 = Datatype as Float32_t;
            if (isFloat32 != null)
            {
                isFloat32.ValueRanges.Remove(valueRange);
                return;
            }
        }


        /// <summary>
        /// Same type dispatch as RemoveValueRange, appending the range to the end of the list. It
        /// does not re-sort, so SortValueRanges has to follow if order matters.
        /// </summary>
        public virtual void AddValueRange(ValueRange_t valueRange)
        {

            var isUint = Datatype as UInteger_t;
            if (isUint != null)
            {
                isUint.ValueRanges.Add(valueRange);
                return;
            }

            var isInt = Datatype as Integer_t;
            if (isInt != null)
            {
                isInt.ValueRanges.Add(valueRange);
                return;
            }

            var isFloat32 = Datatype as Float32_t;
            if (isFloat32 != null)
            {
                isFloat32.ValueRanges.Add(valueRange);
                return;
            }
        }



        /// <summary>
        /// Orders the ranges by their upper bound, converted to the number type that matches the
        /// datatype. Upper values "10" and "9" therefore sort as 9 then 10 instead of in text
        /// order. List.Sort is not stable, so ranges with equal upper bounds may swap places, and
        /// lower bounds play no part.
        /// </summary>
        public virtual void SortValueRanges()
        {
            var isUint = Datatype as UInteger_t;
            if (isUint != null)
            {
                isUint.ValueRanges.Sort((x, y) => x.UpperValueToUInt64().CompareTo(y.UpperValueToUInt64()));
                return;
            }

            var isInt = Datatype as Integer_t;
            if (isInt != null)
            {
                isInt.ValueRanges.Sort((x, y) => x.UpperValueToInt64().CompareTo(y.UpperValueToInt64()));

                return;
            }

            var isFloat32 = Datatype as Float32_t;
            if (isFloat32 != null)
            {
                isFloat32.ValueRanges.Sort((x, y) => x.UpperValueToFloat().CompareTo(y.UpperValueToFloat()));
            }
        }


    }

    [Serializable]
    public sealed class UintValueRangeViewModel_t : ValueRangeViewModel_t
    {
        /// <summary>
        /// Each instance starts with its own ValueRange_t, built from "2", "4" and a null third
        /// argument, until ValueRange is assigned.
        /// </summary>
        ValueRange_t _valueRangeModel = new ValueRange_t("2", "4", null);

        public override ValueRange_t ValueRange
        {
            get
            {
                return _valueRangeModel;
            }

            // Replacing the model announces LowerValue, UpperValue and Name again. SLowerValue and
            // SUpperValue are not raised here.
            set
            {
                _valueRangeModel = value;

                OnPropertyChanged(nameof(LowerValue));
                OnPropertyChanged(nameof(UpperValue));
                OnPropertyChanged(nameof(Name));
            }
        }
        public override string LowerValue
        {
            get
            {
                return _valueRangeModel.LowerValue;
            }
            // Takes hexadecimal text prefixed with "0x", or decimal text, and stores it as a
            // decimal string: "0xFF" stores "255" and "007" stores "7". The decimal branch uses
            // the current culture. Text such as "0xZZ" fails both branches and throws, and so does
            // "-1", which does not fit UInt64.
            set
            {
                UInt64 tempUint64 = 0x0;

                if (value.StartsWith("0x") && UInt64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempUint64) == true)
                {
                    _valueRangeModel.LowerValue = tempUint64.ToString();
                    OnPropertyChanged(nameof(LowerValue));
                }
                else if (UInt64.TryParse(value, out tempUint64) == true)
                {
                    _valueRangeModel.LowerValue = tempUint64.ToString();
                    OnPropertyChanged(nameof(LowerValue));
                }
                else
                {
                    throw new Exception("The input string is not in correct format.");
                }
            }
        }

        public override string UpperValue
        {
            get
            {
                return _valueRangeModel.UpperValue;
            }
            // Same parsing and decimal storage as LowerValue, applied to the upper bound. The new
            // value is not compared with the lower bound.
            set
            {
                UInt64 tempUint64 = 0x0;

                if (value.StartsWith("0x") && UInt64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempUint64) == true)
                {
                    _valueRangeModel.UpperValue = tempUint64.ToString();
                    OnPropertyChanged(nameof(UpperValue));
                }
                else if (UInt64.TryParse(value, out tempUint64) == true)
                {
                    _valueRangeModel.UpperValue = tempUint64.ToString();
                    OnPropertyChanged(nameof(UpperValue));
                }
                else
                {
                    throw new Exception("The input string is not in correct format.");
                }
            }
        }

        public override string SLowerValue
        {
            get
            {
                return _valueRangeModel.LowerValue;
            }
            // Writes the same model field as LowerValue but never throws: invalid text leaves the
            // model unchanged. The notification fires anyway, so a listener that re-reads
            // SLowerValue gets the stored value back.
            set
            {
                UInt64 tempUint64 = 0x0;
                if (value.StartsWith("0x") && UInt64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempUint64) == true)
                {
                    _valueRangeModel.LowerValue = tempUint64.ToString();
                }
                else if (UInt64.TryParse(value, out tempUint64) == true)
                {
                    _valueRangeModel.LowerValue = tempUint64.ToString();
                }
                OnPropertyChanged(nameof(SLowerValue));
            }
        }

        public override string SUpperValue
        {
            get
            {
                return _valueRangeModel.UpperValue;
            }
            // Silent counterpart of UpperValue, following the same rules as SLowerValue.
            set
            {
                UInt64 tempUint64 = 0x0;
                if (value.StartsWith("0x") && UInt64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempUint64) == true)
                {
                    _valueRangeModel.UpperValue = tempUint64.ToString();
                }
                else if (UInt64.TryParse(value, out tempUint64) == true)
                {
                    _valueRangeModel.UpperValue = tempUint64.ToString();
                }
                OnPropertyChanged(nameof(SUpperValue));
            }
        }

        public override string Name
        {
            get
            {
                // Returns the text of the Name reference, or an empty string when the range has
                // none.
                if (_valueRangeModel.Name != null)
                {
                    return _valueRangeModel.Name.Value;
                }
                else
                {
                    return string.Empty;
                }
            }

            // A null or empty value sets Name to null. Otherwise a TextRef_t is created if none
            // exists yet and its Value is set. In the empty case the object created just above is
            // discarded again.
            set
            {
                if (_valueRangeModel.Name == null)
                {
                    _valueRangeModel.Name = new SolvoTra.IOLink.IODD.Types.TextRef_t();
                }

                if (string.IsNullOrEmpty(value))
                {
                    _valueRangeModel.Name = null;
                }
                else
                {
                    _valueRangeModel.Name.Value = value;
                }
                OnPropertyChanged(nameof(Name));
            }
        }
    }


    [Serializable]
    public sealed class IntValueRangeViewModel_t : ValueRangeViewModel_t
    {
        /// <summary>
        /// Like the unsigned subclass, each instance starts with its own range built from "2", "4"
        /// and null.
        /// </summary>
        ValueRange_t _valueRangeModel = new ValueRange_t("2", "4", null);

        public override ValueRange_t ValueRange
        {
            get
            {
                return _valueRangeModel;
            }

            set
            {
                _valueRangeModel = value;

                OnPropertyChanged(nameof(LowerValue));
                OnPropertyChanged(nameof(UpperValue));
                OnPropertyChanged(nameof(Name));
            }
        }
        public override string LowerValue
        {
            get
            {
                return _valueRangeModel.LowerValue;
            }
            // Signed version of the unsigned parsing. Decimal "-5" is accepted, and hexadecimal
            // text is read as a 64-bit two's-complement pattern: "0xFFFFFFFFFFFFFFFF" stores "-1",
            // while "0x7FFFFFFFFFFFFFFF" stores "9223372036854775807".
            set
            {
                Int64 tempInt64 = 0x0;

                if (value.StartsWith("0x") && Int64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempInt64) == true)
                {
                    _valueRangeModel.LowerValue = tempInt64.ToString();
                    OnPropertyChanged(nameof(LowerValue));
                }
                else if (Int64.TryParse(value, out tempInt64) == true)
                {
                    _valueRangeModel.LowerValue = tempInt64.ToString();
                    OnPropertyChanged(nameof(LowerValue));
                }
                else
                {
                    throw new Exception("The input string is not in correct format.");
                }
            }
        }

        public override string UpperValue
        {
            get
            {
                return _valueRangeModel.UpperValue;
            }
            // Same signed parsing and decimal storage as LowerValue, applied to the upper bound.
            set
            {
                Int64 tempInt64 = 0x0;

                if (value.StartsWith("0x") && Int64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempInt64) == true)
                {
                    _valueRangeModel.UpperValue = tempInt64.ToString();
                    OnPropertyChanged(nameof(UpperValue));
                }
                else if (Int64.TryParse(value, out tempInt64) == true)
                {
                    _valueRangeModel.UpperValue = tempInt64.ToString();
                    OnPropertyChanged(nameof(UpperValue));
                }
                else
                {
                    throw new Exception("The input string is not in correct format.");
                }
            }
        }

        public override string SLowerValue
        {
            get
            {
                return _valueRangeModel.LowerValue;
            }
            // Non-throwing form of LowerValue: invalid text is ignored, and SLowerValue is
            // announced anyway.
            set
            {
                Int64 tempInt64 = 0x0;
                if (value.StartsWith("0x") && Int64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempInt64) == true)
                {
                    _valueRangeModel.LowerValue = tempInt64.ToString();
                }
                else if (Int64.TryParse(value, out tempInt64) == true)
                {
                    _valueRangeModel.LowerValue = tempInt64.ToString();
                }
                OnPropertyChanged(nameof(SLowerValue));
            }
        }

        public override string SUpperValue
        {
            get
            {
                return _valueRangeModel.UpperValue;
            }
            // Non-throwing form of UpperValue, with the same silent handling as SLowerValue.
            set
            {
                Int64 tempInt64 = 0x0;
                if (value.StartsWith("0x") && Int64.TryParse(value.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempInt64) == true)
                {
                    _valueRangeModel.UpperValue = tempInt64.ToString();
                }
                else if (Int64.TryParse(value, out tempInt64) == true)
                {
                    _valueRangeModel.UpperValue = tempInt64.ToString();
                }
                OnPropertyChanged(nameof(SUpperValue));
            }
        }

        public override string Name
        {
            get
            {
                if (_valueRangeModel.Name != null)
                {
                    return _valueRangeModel.Name.Value;
                }
                else
                {
                    return string.Empty;
                }
            }

            // Same Name handling as the unsigned subclass: empty input removes the TextRef_t, and
            // any other text is stored in it.
            set
            {
                if (_valueRangeModel.Name == null)
                {
                    _valueRangeModel.Name = new SolvoTra.IOLink.IODD.Types.TextRef_t();
                }

                if (string.IsNullOrEmpty(value))
                {
                    _valueRangeModel.Name = null;
                }
                else
                {
                    _valueRangeModel.Name.Value = value;
                }
                OnPropertyChanged(nameof(Name));
            }
        }
    }
}
