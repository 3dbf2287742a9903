using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Models
{
    /// <summary>
    /// Contract for parameter models: subclasses supply value access, type info and formatting,
    /// while the protected helpers turn a SimpleDatatype_t's single values and value ranges into
    /// display models.
    /// </summary>
    [Serializable]
    public abstract class AbstractParameterBase_t : AbstractModelBase_t
    {
        /// <summary>
        /// Return the type info including the value range and the single values of the type.
        /// </summary>
        /// <returns></returns>
        public abstract string GetTypeInfo();

        /// <summary>
        /// Returns addition info about type e.g. bit range info for the field.
        /// </summary>
        /// <returns></returns>
        public abstract string GetTypeAdditionalInfo();

        /// <summary>
        /// Returns the description if specified.
        /// </summary>
        /// <returns></returns>
        public abstract string GetDescription();

        /// <summary>
        /// Returns the access rights of the parameter.
        /// </summary>
        /// <returns></returns>
        public abstract Access GetAccessRights();

        /// <summary>
        /// Returns the value of the parameter or null when the value is not supported yet. 
        /// The counterpart method is the TrySetValue method.
        /// </summary>
        /// <returns></returns>
        public abstract string GetValue();
        
        /// <summary>
        /// Returns the actual value. In IODDv1.1 the dynamic behavior has been specified.
        /// The value of a parameter may become actual when the parameter become dynamic e.g.
        /// in runtime depending on another parameters (system command execution, mode indicator, etc).
        /// </summary>
        /// <returns></returns>
        public abstract string GetActualValue();

        /// <summary>
        /// Try to set the value of the parameter. The counterpart method is the GetValue method.
        /// </summary>
        /// <param name="errorMessage">Error message if any error occurs while processing the value.</param>
        public abstract bool TrySetValue(string value, out string errorMessage);

        /// <summary>
        /// Returns the list of the single values if any.
        /// </summary>
        /// <returns></returns>
        public abstract List<SingleValueModel_t> GetSingleValues();

        /// <summary>
        /// Returns the list of the value ranges if any.
        /// </summary>
        /// <returns></returns>
        public abstract List<ValueRangeModel_t> GetValueRanges();

        /// <summary>
        /// Format the single values by the display format and offset and gradient. (SimpleDatatypes like Float32_t has the value formatting feature).
        /// </summary>
        /// <returns></returns>
        public abstract List<SingleValueModel_t> GetFormattedSingleValues();

        /// <summary>
        /// Format the value ranges by the display format and offset and gradient. (SimpleDatatypes like Float32_t has the value formatting feature).
        /// </summary>
        /// <returns></returns>
        public abstract List<ValueRangeModel_t> GetFormattedValueRanges();

        /// <summary>
        /// Format the parameter by the display format and offset and gradient. (SimpleDatatypes like Float32_t has the value formatting feature).
        /// </summary>
        /// <returns></returns>
        public abstract string GetFormattedValue();

        /// <summary>
        /// Returns the datatype of the parameter and/or the default datatype of its datatype collection (the ArrayT or RecordT).
        /// </summary>
        /// <returns></returns>
        public abstract Datatype_t GetDatatype();

        /// <summary>
        /// Indicate whether the paraamter supports input(ie:it supports the TrySetValue method) only or input(e.g:IdentRW) and output(eg:ProcessDataOut) values.
        /// </summary>
        /// <returns></returns>
        public virtual bool CanRead()
        {
            // Defaults to not readable; only subclasses that override this report read support.
            return false;
        }

        /// <summary>
        /// Indicate whether the parameter support output values only or output values and input values.
        /// </summary>
        /// <returns></returns>
        public virtual bool CanWrite()
        {
            // Defaults to not writable; only subclasses that override this report write support.
            return false;
        }

        /// <summary>
        /// Try to set the formatted value of the parameter the value is the formatted value ( e.g an ADIArray's value has been formatted before (maybe
        /// it was binary maybe another format like hexadecimal - value is " thus it must be parsed even when ther are multiple values like in ("0010203"
        /// two or more values(e.g:00,10,CB) must be delimited by the space character: <see cref="SimpleDatatype_t.Separator"/>.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="errorMessage"></param>
        public abstract bool TrySetFormattedValue(string value, out string errorMessage);

        #region Helpers.
        
        /// <summary>
        /// This method format the single values by the displayFormat and offset and gradient.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="displayFormat"></param>
        /// <param name="offset"></param>
        /// <param name="gradient"></param>
        /// <returns></returns>
        protected List<SingleValueModel_t> FormatSingleValues(SimpleDatatype_t type, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // The branch order decides which ApplyFormatting runs. Any NumericType_t that is not
            // Boolean_t, UInteger_t or Integer_t falls through to the Float32_t branch, so a new
            // numeric subtype would be formatted as a float.
            List<SingleValueModel_t> SingleValues = new List<SingleValueModel_t>();

            // Non-numeric types get an empty list, never null, so callers can iterate the result
            // without a null check.
            if (type is NumericType_t)
            {
                if (type is Boolean_t)
                {
                    foreach (SingleValue_t value in type.GetSingleValues())
                    {
                        // Booleans take only the display format; offset and gradient are not
                        // applied to them.
                        SingleValues.Add(new SingleValueModel_t(value.Name, Boolean_t.ApplyFormatting(value.ToBoolean(), displayFormat)));
                    }
                }
                else if (type is UInteger_t)
                {
                    foreach (SingleValue_t value in type.GetSingleValues())
                    {
                        // With the defaults of offset 0 and gradient 1, only the display format
                        // affects the result.
                        SingleValues.Add(new SingleValueModel_t(value.Name, UInteger_t.ApplyFormatting(value.ToUInt64(), displayFormat, offset, gradient)));
                    }
                }
                else if (type is Integer_t)
                {
                    foreach (SingleValue_t value in type.GetSingleValues())
                    {
                        SingleValues.Add(new SingleValueModel_t(value.Name, Integer_t.ApplyFormatting(value.ToInt64(), displayFormat, offset, gradient)));
                    }
                }
                else
                {
                    foreach (SingleValue_t value in type.GetSingleValues())
                    {
                        // Catch-all branch: the value is read with ToFloat whatever the concrete
                        // numeric type is.
                        SingleValues.Add(new SingleValueModel_t(value.Name, Float32_t.ApplyFormatting(value.ToFloat(), displayFormat, offset, gradient)));
                    }
                }

                return SingleValues;
            }

            return new List<SingleValueModel_t>();
        }

        /// <summary>
        /// This method format the value ranges by the displayFormat and offset and gradient.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="displayFormat"></param>
        /// <param name="offset"></param>
        /// <param name="gradient"></param>
        /// <returns></returns>
        protected List<ValueRangeModel_t> FormatValueRanges(SimpleDatatype_t type, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // Unlike FormatSingleValues, there is no Boolean_t branch and no catch-all. A numeric
            // type other than the three below yields an empty list.
            List<ValueRangeModel_t> valueRanges = new List<ValueRangeModel_t>();

            if (type is NumericType_t)
            {
                if (type is UInteger_t)
                {
                    foreach (ValueRange_t valueRange in type.GetValueRanges())
                    {
                        // Both bounds use the same display format, offset and gradient, so the
                        // formatted range keeps the same scaling at each end.
                        valueRanges.Add(new ValueRangeModel_t(valueRange.Name, UInteger_t.ApplyFormatting(valueRange.LowerValueToUInt64(), displayFormat, offset, gradient), UInteger_t.ApplyFormatting(valueRange.UpperValueToUInt64(), displayFormat, offset, gradient)));
                    }
                }
                else if (type is Integer_t)
                {
                    foreach (ValueRange_t valueRange in type.GetValueRanges())
                    {
                        valueRanges.Add(new ValueRangeModel_t(valueRange.Name, Integer_t.ApplyFormatting(valueRange.LowerValueToInt64(), displayFormat, offset, gradient), Integer_t.ApplyFormatting(valueRange.UpperValueToInt64(), displayFormat, offset, gradient)));
                    }
                }
                else if (type is Float32_t)
                {
                    foreach (ValueRange_t valueRange in type.GetValueRanges())
                    {
                        valueRanges.Add(new ValueRangeModel_t(valueRange.Name, Float32_t.ApplyFormatting(valueRange.LowerValueToFloat(), displayFormat, offset, gradient), Float32_t.ApplyFormatting(valueRange.UpperValueToFloat(), displayFormat, offset, gradient)));
                    }
                }

                return valueRanges;
            }

            // Non-numeric types get an empty list, never null.
            return new List<ValueRangeModel_t>();
        }
        
        #endregion
    }
}
