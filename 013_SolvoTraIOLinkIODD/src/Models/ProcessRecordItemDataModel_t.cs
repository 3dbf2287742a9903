namespace SolvoTra.IOLink.IODD.Models
{
    using System;
    using System.Collections.Generic;
    using SolvoTra.IOLink.IODD.Datatypes;
    using SolvoTra.IOLink.IODD.Types;
    using SolvoTra.IOLink.Resources;

    /// <summary>
    /// Model for <see cref="RecordItem_t"/>.
    /// </summary>
    [Serializable]
    public sealed class ProcessRecordItemDataModel_t : AbstractParameterBase_t, ITreeElement, IDisplayFormat
    {
        #region Data Members

        /// <summary>
        /// Data element <see cref="RecordItem_t"/>.
        /// </summary>
        private readonly RecordItem_t _recordItem;

        /// <summary>
        /// Data element <see cref="ProcessDataRecordItemInfo_t"/>.
        /// </summary>
        private readonly ProcessDataRecordItemInfo_t _processDataRecordItemInfo;

        /// <summary>
        /// Data element for root element.
        /// </summary>
        private readonly AbstractModelBase_t _root;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the data element <see cref="RecordItem_t"/>.
        /// </summary>
        public RecordItem_t RecordItem
        {
            get
            {
                return _recordItem;
            }
        }

        /// <summary>
        /// Gets the data element <see cref="ProcessDataRecordItemInfo_t"/>.
        /// </summary>
        public ProcessDataRecordItemInfo_t ProcessDataRecordItemInfo
        {
            get
            {
                return _processDataRecordItemInfo;
            }
        }

        /// <summary>
        /// Gets the length of the bit.
        /// </summary>
        /// <returns>The data bit length.</returns>
        public int GetBitLength()
        {
            // Bit length and offset come straight from the record item and place it within the
            // enclosing record.
            return RecordItem.GetBitLength();
        }

        /// <summary>
        /// Gets the bit offset.
        /// </summary>
        /// <returns>The bit offset.</returns>
        public int GetBitOffset()
        {
            return RecordItem.BitOffset;
        }

        /// <summary>
        /// Determines whether this instance can expand.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can expand; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExpand()
        {
            // A record item is a leaf: it never expands, and Childs returns an empty list.
            return false;
        }

        /// <summary>
        /// Gets the access rights.
        /// </summary>
        /// <returns>Access rights.</returns>
        public override Access GetAccessRights()
        {
            // Like the enclosing process data, a record item reports NotGiven access rights.
            return Access.NotGiven;
        }

        /// <summary>
        /// Gets the formatted value.
        /// </summary>
        /// <returns>The formatted value.</returns>
        public override string GetFormattedValue()
        {
            // With ProcessDataRecordItemInfo present, the item's own display format, offset and
            // gradient are applied. TrySetFormattedValue uses the same three.
            if (ProcessDataRecordItemInfo != null && (RecordItem.SimpleDatatype is NumericType_t))
            {
                return ((NumericType_t)RecordItem.SimpleDatatype).GetFormattedValue(
                                                                    ProcessDataRecordItemInfo.DisplayFormat,
                                                                    ProcessDataRecordItemInfo.Offset,
                                                                    ProcessDataRecordItemInfo.Gradient);
            }

            // Without item info, numeric values fall back to no display format, offset 0 and
            // gradient 1.
            if (RecordItem.SimpleDatatype is NumericType_t)
            {
                return ((NumericType_t)RecordItem.SimpleDatatype).GetFormattedValue(null, 0, 1);
            }

            // Non-numeric types are shown as their plain value, without scaling.
            return RecordItem.SimpleDatatype.GetValue();
        }

        /// <summary>
        /// Attempts to set value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Returns true if success.</returns>
        public override bool TrySetValue(string value, out string errorMessage)
        {
            // Numeric input is parsed as formatted text with neutral scaling, matching GetValue,
            // which formats numerics the same way.
            if (RecordItem.SimpleDatatype is NumericType_t)
            {
                return ((NumericType_t)RecordItem.SimpleDatatype).TrySetFormattedValue(value, out errorMessage, null, 0, 1);
            }

            // Non-numeric types take the text directly.
            return RecordItem.SimpleDatatype.TrySetValue(value, out errorMessage);
        }

        /// <summary>
        /// Attempts to set value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Returns true if success.</returns>
        public override bool TrySetFormattedValue(string value, out string errorMessage)
        {
            // Mirrors GetFormattedValue, so text shown for the item can be entered back unchanged.
            if (ProcessDataRecordItemInfo != null && (RecordItem.SimpleDatatype is NumericType_t))
            {
                return ((NumericType_t)RecordItem.SimpleDatatype).TrySetFormattedValue(
                                                                    value,
                                                                    out errorMessage,
                                                                    ProcessDataRecordItemInfo.DisplayFormat,
                                                                    ProcessDataRecordItemInfo.Offset,
                                                                    ProcessDataRecordItemInfo.Gradient);
            }

            if (RecordItem.SimpleDatatype is NumericType_t)
            {
                return ((NumericType_t)RecordItem.SimpleDatatype).TrySetFormattedValue(value, out errorMessage, null, 0, 1);
            }

            return RecordItem.SimpleDatatype.TrySetValue(value, out errorMessage);
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>The name.</returns>
        public override string GetName()
        {
            return RecordItem.Name.Value;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns>The description.</returns>
        public override string GetDescription()
        {
            return TextResource.processRecordItemDataGetDescriptionString;
        }

        /// <summary>
        /// Gets the type information.
        /// </summary>
        /// <returns>The type information.</returns>
        public override string GetTypeInfo()
        {
            return RecordItem.SimpleDatatype.GetTypeInfo();
        }

        /// <summary>
        /// Gets the type information.
        /// </summary>
        /// <returns>The type information.</returns>
        public override string GetTypeAdditionalInfo()
        {
            return RecordItem.SimpleDatatype.GetTypeAdditionalInfo();
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <returns>Unit.</returns>
        public string GetUnit()
        {
            // Both the item info and its unit code are optional. Either one missing gives an empty
            // string rather than null.
            if (ProcessDataRecordItemInfo != null
                && ProcessDataRecordItemInfo.UnitCode != null)
            {
                return ProcessDataRecordItemInfo.UnitCode.Unit;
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
            // Numeric values pass through formatting with offset 0 and gradient 1, which keeps
            // GetValue and TrySetValue symmetric.
            if (RecordItem.SimpleDatatype is NumericType_t)
            {
                return ((NumericType_t)RecordItem.SimpleDatatype).GetFormattedValue(null, 0, 1);
            }

            return RecordItem.SimpleDatatype.GetValue();
        }

        /// <summary>
        /// Gets the actual value.
        /// </summary>
        /// <returns>Returns the actual value.</returns>
        public override string GetActualValue()
        {
            // The actual value never applies the item's offset or gradient, even when
            // ProcessDataRecordItemInfo is present.
            return RecordItem.SimpleDatatype.GetActualValue(null, 0, 1);
        }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns><c>true</c> if this instance is visible; otherwise, <c>false</c>.</returns>
        public bool IsVisible()
        {
            // Record items carry no condition, so they are always visible.
            return true;
        }

        /// <summary>
        /// Get childs.
        /// </summary>
        /// <returns>List with childs.</returns>
        public List<AbstractModelBase_t> Childs()
        {
            // A new empty list is returned on each call, so adding to it has no effect on this
            // node.
            return new List<AbstractModelBase_t>();
        }

        /// <summary>
        /// Gets the root element.
        /// </summary>
        /// <returns>Returns the root element.</returns>
        public AbstractModelBase_t GetRoot()
        {
            // Returns whatever the constructor received. ProcessDataModel_t passes itself, and the
            // value is not checked for null.
            return _root;
        }

        /// <summary>
        /// Gets the gradient.
        /// </summary>
        /// <returns>The gradient.</returns>
        public decimal GetGradient()
        {
            if (ProcessDataRecordItemInfo != null)
            {
                return ProcessDataRecordItemInfo.Gradient;
            }
            else
            {
                // Gradient 1 is the default without item info, matching the unformatted getters.
                return 1;
            }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <returns>The offset.</returns>
        public decimal GetOffset()
        {
            if (ProcessDataRecordItemInfo != null)
            {
                return ProcessDataRecordItemInfo.Offset;
            }
            else
            {
                // Offset 0 is the default without item info, paired with gradient 1.
                return 0;
            }
        }

        /// <summary>
        /// Gets the display format.
        /// </summary>
        /// <returns>Returns the display format.</returns>
        public DisplayFormat_t GetDisplayFormat()
        {
            if (ProcessDataRecordItemInfo != null)
            {
                return ProcessDataRecordItemInfo.DisplayFormat;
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
            return RecordItem.SimpleDatatype;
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
                // Unformatted lists ignore the item info and use offset 0 and gradient 1.
                return FormatSingleValues((NumericType_t)dp, null, 0, 1);
            }

            // Non-numeric types have no single values. A new empty list is returned each time.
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
                // Formatted lists use this item's scaling, which falls back to the defaults when
                // there is no item info.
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

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessRecordItemDataModel_t"/> class.
        /// </summary>
        /// <param name="rootElement">The root element.</param>
        /// <param name="recordItem">The record item.</param>
        /// <param name="processDataRecordItemInfo">The process data record item information.</param>
        /// <exception cref="System.ArgumentNullException">recordItem.</exception>
        public ProcessRecordItemDataModel_t(AbstractModelBase_t rootElement, RecordItem_t recordItem, ProcessDataRecordItemInfo_t processDataRecordItemInfo = null)
        {
            // Only recordItem is required. With null item info every getter falls back to offset
            // 0, gradient 1 and no display format.
            if (recordItem == null)
            {
                throw new ArgumentNullException("recordItem");
            }

            _root = rootElement;
            _recordItem = recordItem;
            _processDataRecordItemInfo = processDataRecordItemInfo;
        }

        #endregion
    }
}
