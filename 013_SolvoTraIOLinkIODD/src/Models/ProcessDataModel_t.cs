namespace SolvoTra.IOLink.IODD.Models
{
    using System;
    using System.Collections.Generic;
    using SolvoTra.IOLink.IODD.Datatypes;
    using SolvoTra.IOLink.IODD.Types;
    using SolvoTra.IOLink.Resources;

    /// <summary>
    /// Model for variable <see cref="ProcessDataInOut_t"/>.
    /// </summary>
    [Serializable]
    public sealed class ProcessDataModel_t : AbstractParameterBase_t, ITreeElement, IDisplayFormat
    {
        #region Data Members

        /// <summary>
        /// Data element <see cref="ProcessDataInOut_t"/>.
        /// </summary>
        private readonly ProcessDataInOut_t _processDataInOut;

        /// <summary>
        /// Data element <see cref="ProcessDataRef_t"/>.
        /// </summary>
        private readonly ProcessDataRef_t _processDataRef;

        /// <summary>
        /// Data element for childs.
        /// </summary>
        private List<AbstractModelBase_t> _childs;

        /// <summary>
        /// Data element for <see cref="Condition_t"/>.
        /// </summary>
        private readonly Condition_t _condition;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the data element <see cref="ProcessDataInOut_t"/>.
        /// </summary>
        public ProcessDataInOut_t ProcessDataInOut
        {
            get
            {
                return _processDataInOut;
            }
        }

        /// <summary>
        /// Gets the data element <see cref="ProcessDataRef_t"/>.
        /// </summary>
        public ProcessDataRef_t ProcessDataRef
        {
            get
            {
                return _processDataRef;
            }
        }

        /// <summary>
        /// Gets the data element <see cref="Condition_t"/>.
        /// </summary>
        public Condition_t Condition
        {
            get
            {
                return _condition;
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Determines whether this instance can expand.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can expand; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExpand()
        {
            // _childs is allocated in the constructor, so it is never null here. Only a record or
            // array with at least one item can expand.
            return _childs.Count > 0;
        }

        /// <summary>
        /// Returns the childs.
        /// </summary>
        /// <returns>The childs.</returns>
        public List<AbstractModelBase_t> Childs()
        {
            // Returns the internal list itself, not a copy, so changes made by the caller become
            // this node's children.
            return _childs;
        }

        /// <summary>
        /// Returns the root element if exists.
        /// </summary>
        /// <returns>Instance of type <see cref="AbstractModelBase_t"/>.</returns>
        public AbstractModelBase_t GetRoot()
        {
            // This model is the top of its tree, so it has no root. Its children receive this
            // instance as their root instead.
            return null;
        }

        /// <summary>
        /// Gets the access rights.
        /// </summary>
        /// <returns>Access rights.</returns>
        public override Access GetAccessRights()
        {
            // The process data carries no access rights of its own here, so NotGiven is reported
            // regardless of datatype.
            return Access.NotGiven;
        }

        /// <summary>
        /// Gets the formatted value.
        /// </summary>
        /// <returns>The formatted value.</returns>
        public override string GetFormattedValue()
        {
            // Only simple datatypes have a single value to show. Records and arrays show their
            // values through the child nodes and yield an empty string.
            if (ProcessDataInOut.Datatype is SimpleDatatype_t)
            {
                // With ProcessDataInfo present, the value is shown with its display format, offset
                // and gradient. TrySetFormattedValue uses the same three, so shown text and
                // entered text match.
                if (ProcessDataRef != null
                    && (ProcessDataRef.ProcessDataInfo != null)
                    && ProcessDataInOut.Datatype is NumericType_t)
                {
                    return ((NumericType_t)ProcessDataInOut.Datatype).GetFormattedValue(
                                                                ProcessDataRef.ProcessDataInfo.DisplayFormat,
                                                                ProcessDataRef.ProcessDataInfo.Offset,
                                                                ProcessDataRef.ProcessDataInfo.Gradient);
                }

                // Without ProcessDataInfo, numeric values use no display format, offset 0 and
                // gradient 1. These are the same defaults that GetDisplayFormat, GetOffset and
                // GetGradient return.
                if (ProcessDataInOut.Datatype is NumericType_t)
                {
                    return ((NumericType_t)ProcessDataInOut.Datatype).GetFormattedValue(null, 0, 1);
                }
                else
                {
                    // Non-numeric simple types have no scaling and are shown as their plain value.
                    return ((SimpleDatatype_t)ProcessDataInOut.Datatype).GetValue();
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>The name.</returns>
        public override string GetName()
        {
            return ProcessDataInOut.Name.Value;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns>The description.</returns>
        public override string GetDescription()
        {
            return TextResource.processDataGetDescriptionString;
        }

        /// <summary>
        /// Gets the type information.
        /// </summary>
        /// <returns>The type information.</returns>
        public override string GetTypeInfo()
        {
            return ProcessDataInOut.Datatype.GetTypeInfo();
        }

        /// <summary>
        /// Gets the type information.
        /// </summary>
        /// <returns>The type information.</returns>
        public override string GetTypeAdditionalInfo()
        {
            return ProcessDataInOut.Datatype.GetTypeAdditionalInfo();
        }

        /// <summary>
        /// Determines whether this instance can write.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can write; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanWrite()
        {
            // Returns true for every datatype. Whether a write succeeds is decided by TrySetValue,
            // which rejects complex types.
            return true;
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <returns>Unit.</returns>
        public string GetUnit()
        {
            if (ProcessDataRef != null
                && ProcessDataRef.ProcessDataInfo != null
                && ProcessDataRef.ProcessDataInfo.UnitCode != null)
            {
                return ProcessDataRef.ProcessDataInfo.UnitCode.Unit;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        public override string GetValue()
        {
            // Complex types have no value of their own and give an empty string rather than null.
            if (ProcessDataInOut.Datatype is SimpleDatatype_t)
            {
                return ((SimpleDatatype_t)ProcessDataInOut.Datatype).GetValue();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the actual value.
        /// </summary>
        /// <returns>Returns the actual value.</returns>
        public override string GetActualValue()
        {
            if (ProcessDataInOut.Datatype is SimpleDatatype_t)
            {
                // The actual value always uses offset 0 and gradient 1, even when ProcessDataInfo
                // supplies other scaling.
                return ((SimpleDatatype_t)ProcessDataInOut.Datatype).GetActualValue(null, 0, 1);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Attempts to set value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Returns true if success.</returns>
        public override bool TrySetValue(string value, out string errorMessage)
        {
            if (ProcessDataInOut.Datatype is SimpleDatatype_t)
            {
                return ((SimpleDatatype_t)ProcessDataInOut.Datatype).TrySetValue(value, out errorMessage);
            }
            else
            {
                // The out parameter must be assigned on every path, so this branch sets the
                // message before returning false.
                errorMessage = TextResource.complexDataCantVisualizedErrorString;
                return false;
            }
        }

        /// <summary>
        /// Attempts to set value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Returns true if success.</returns>
        public override bool TrySetFormattedValue(string value, out string errorMessage)
        {
            if (ProcessDataInOut.Datatype is SimpleDatatype_t)
            {
                // Mirrors GetFormattedValue: input is parsed with the same display format, offset
                // and gradient used to show it.
                if (ProcessDataRef != null
                    && (ProcessDataRef.ProcessDataInfo != null)
                    && ProcessDataInOut.Datatype is NumericType_t)
                {
                    return ((NumericType_t)ProcessDataInOut.Datatype).TrySetFormattedValue(
                                                    value,
                                                    out errorMessage,
                                                    ProcessDataRef.ProcessDataInfo.DisplayFormat,
                                                    ProcessDataRef.ProcessDataInfo.Offset,
                                                    ProcessDataRef.ProcessDataInfo.Gradient);
                }

                if (ProcessDataInOut.Datatype is NumericType_t)
                {
                    return ((NumericType_t)ProcessDataInOut.Datatype).TrySetFormattedValue(value, out errorMessage, null, 0, 1);
                }
                else
                {
                    // Non-numeric simple types take the text unscaled, as in TrySetValue.
                    return ((SimpleDatatype_t)ProcessDataInOut.Datatype).TrySetValue(value, out errorMessage);
                }
            }
            else
            {
                // Complex types cannot be set from one string. Unlike TrySetValue, this branch
                // gives an empty message.
                errorMessage = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns><c>true</c> if this instance is visible; otherwise, <c>false</c>.</returns>
        public bool IsVisible()
        {
            // A missing condition means the node is always visible.
            if (Condition == null)
            {
                return true;
            }

            return Condition.IsConditionMet();
        }

        /// <summary>
        /// Gets the gradient.
        /// </summary>
        /// <returns>The gradient.</returns>
        public decimal GetGradient()
        {
            if (ProcessDataRef != null
                && ProcessDataRef.ProcessDataInfo != null)
            {
                return ProcessDataRef.ProcessDataInfo.Gradient;
            }
            else
            {
                // Gradient 1 is the default without ProcessDataInfo and matches the literal passed
                // by the unformatted getters.
                return 1;
            }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <returns>The offset.</returns>
        public decimal GetOffset()
        {
            if (ProcessDataRef != null
                && ProcessDataRef.ProcessDataInfo != null)
            {
                return ProcessDataRef.ProcessDataInfo.Offset;
            }
            else
            {
                // Offset 0 is the default without ProcessDataInfo, paired with gradient 1.
                return 0;
            }
        }

        /// <summary>
        /// Gets the display format.
        /// </summary>
        /// <returns>Returns the display format.</returns>
        public DisplayFormat_t GetDisplayFormat()
        {
            if (ProcessDataRef != null
                && ProcessDataRef.ProcessDataInfo != null)
            {
                return ProcessDataRef.ProcessDataInfo.DisplayFormat;
            }
            else
            {
                // Null means no display format and is passed on to formatting as is.
                return null;
            }
        }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <returns>The data type.</returns>
        public override Datatype_t GetDatatype()
        {
            return ProcessDataInOut.Datatype;
        }

        /// <summary>
        /// Gets the single values.
        /// </summary>
        /// <returns>The single values.</returns>
        public override List<SingleValueModel_t> GetSingleValues()
        {
            Datatype_t dp = GetDatatype();

            if (dp is NumericType_t)
            {
                // Unformatted lists use no display format, offset 0 and gradient 1, whatever
                // ProcessDataInfo holds.
                return FormatSingleValues((NumericType_t)dp, null, 0, 1);
            }

            // Non-numeric types have no single values. A new empty list is returned on each call.
            return new List<SingleValueModel_t>();
        }

        /// <summary>
        /// Gets the value ranges.
        /// </summary>
        /// <returns>The value ranges.</returns>
        public override List<ValueRangeModel_t> GetValueRanges()
        {
            Datatype_t dp = GetDatatype();

            if (dp is NumericType_t)
            {
                return FormatValueRanges((NumericType_t)dp, null, 0, 1);
            }

            return new List<ValueRangeModel_t>();
        }

        /// <summary>
        /// Gets the formatted single values.
        /// </summary>
        /// <returns>The formatted single values.</returns>
        public override List<SingleValueModel_t> GetFormattedSingleValues()
        {
            Datatype_t dp = GetDatatype();

            if (dp is NumericType_t)
            {
                // Formatted lists apply this node's display format, offset and gradient, which
                // fall back to the defaults when there is no ProcessDataInfo.
                return FormatSingleValues((NumericType_t)dp, GetDisplayFormat(), GetOffset(), GetGradient());
            }

            return new List<SingleValueModel_t>();
        }

        /// <summary>
        /// Gets the formatted value ranges.
        /// </summary>
        /// <returns>The formatted value ranges.</returns>
        public override List<ValueRangeModel_t> GetFormattedValueRanges()
        {
            Datatype_t dp = GetDatatype();

            if (dp is NumericType_t)
            {
                return FormatValueRanges((NumericType_t)dp, GetDisplayFormat(), GetOffset(), GetGradient());
            }

            return new List<ValueRangeModel_t>();
        }

        /// <summary>
        /// Allocates the resources.
        /// </summary>
        private void AllocateResources()
        {
            _childs = new List<AbstractModelBase_t>();
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessDataModel_t"/> class.
        /// </summary>
        /// <param name="processDataInOut">The process data in out.</param>
        /// <param name="processDataRef">The process data reference.</param>
        /// <param name="condition">The condition.</param>
        /// <exception cref="System.ArgumentNullException">
        /// processDataInOut.
        /// </exception>
        public ProcessDataModel_t(ProcessDataInOut_t processDataInOut, ProcessDataRef_t processDataRef = null, Condition_t condition = null)
        {
            // processDataInOut is the only required argument. A null reference leaves default
            // scaling, and a null condition leaves the node always visible.
            if (processDataInOut == null)
            {
                throw new ArgumentNullException("processDataInOut");
            }

            // The child list must exist before the loop below adds to it. CanExpand also relies on
            // it being non-null when no children are created.
            AllocateResources();
            // The fields are set before the children are built, because the loop reads them
            // through the ProcessDataInOut and ProcessDataRef properties.
            _processDataInOut = processDataInOut;
            _processDataRef = processDataRef;
            _condition = condition;

            // Create childs
            if (ProcessDataInOut.Datatype is ComplexDatatype_t)
            {
                // Each record item gets its own info, looked up by subindex. Without a reference
                // the info stays null and the item uses default scaling.
                Record_t record = ProcessDataInOut.Datatype as Record_t;

                if (record != null)
                {
                    foreach (RecordItem_t element in record.RecordItems)
                    {
                        ProcessDataRecordItemInfo_t info = null;

                        if (ProcessDataRef != null)
                        {
                            info = processDataRef.GetProcessDataRecordItemInfo(element.Subindex);
                        }

                        // Each child gets this instance as its root.
                        _childs.Add(new ProcessRecordItemDataModel_t(this, element, info));
                    }
                }
                else
                {
                    // A complex type that is not a record is handled as an array here.
                    Array_t array = ProcessDataInOut.Datatype as Array_t;

                    foreach (ArrayItem_t element in array.Items)
                    {
                        if (ProcessDataRef != null)
                        {
                            // All array items share the ProcessDataInfo of the whole process data
                            // rather than having per-item info.
                            _childs.Add(new ProcessArrayItemDataModel_t(this, element, ProcessDataRef.ProcessDataInfo));
                        }
                        else
                        {
                            _childs.Add(new ProcessArrayItemDataModel_t(this, element, null));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
