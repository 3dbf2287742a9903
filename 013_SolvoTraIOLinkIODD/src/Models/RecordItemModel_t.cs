using System;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.Resources;


namespace SolvoTra.IOLink.IODD.Models
{
    /// <summary>
    /// This class contains view relevant data of a <see cref="Types.RecordItem_t"/> object.
    /// </summary>
    /// <seealso cref="AbstractParameterBase_t"/>
    /// <seealso cref="ITreeElement"/>
    /// <seealso cref="IDisplayFormat"/>
    [Serializable]
    public sealed class RecordItemModel_t : AbstractParameterBase_t, ITreeElement, IDisplayFormat
    {
        #region Fields

        /// <summary>
        ///  The <see cref="RecordItemRef_t"/> object
        /// </summary>
        private RecordItemRef_t _recordItemRef = null;

        /// <summary>
        /// The root element
        /// </summary>
        private AbstractModelBase_t _root = null;
        #endregion

        #region Properties

        /// <summary>
        /// Checks if the underlying variable object is a <see cref="Types.DirectParameterOverlay"/> element.
        /// </summary>
        public bool IsDirectParameterOverlayContent
        {
            // Same test as IsDirectParameterOverlay().
            get { return RecordItemRef.Variable is DirectParameterOverlay; }
        }

        /// <summary>
        /// Gets the <see cref="Types.RecordItemRef_t" /> object.
        /// </summary>
        /// <value>
        /// The <see cref="Types.RecordItemRef_t" /> object.
        /// </value>
        public RecordItemRef_t RecordItemRef
        {
            get { return _recordItemRef; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the index of the parent <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The index of the parent <see cref="Types.RecordItem_t"/> object.</returns>
        public ushort Index
        {
            get 
            { 
                // Index comes from the parent variable and does not go through GetRecordItem, so
                // it is available even when the item cannot be resolved.
                return RecordItemRef.Variable.Index;
            }
        }

        /// <summary>
        /// Gets the subindex of this <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The subindex of this <see cref="Types.RecordItem_t"/> object.</returns>
        public byte Subindex
        {
            get 
            {
                // Subindex 0 is returned when the item cannot be resolved.
                RecordItem_t recordItem = GetRecordItem();
                if (recordItem != null)
                {
                    return recordItem.Subindex;
                }
                else return 0;
            }
        }

        /// <summary>
        /// Gets the bit length of this <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The bit length value of this <see cref="Types.RecordItem_t"/> object.</returns>
        public int GetBitLength()
        {
            // Returns 0 when the item cannot be resolved; GetBitOffset below does the same.
            RecordItem_t recordItem = GetRecordItem();
            if (recordItem != null)
            {
                return recordItem.GetBitLength();
            }
            else return 0;
        }

        /// <summary>
        /// Gets the bit offset value of this <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The bit offset value of this <see cref="Types.RecordItem_t"/> object.</returns>
        public int GetBitOffset()
        {
            RecordItem_t recordItem = GetRecordItem();
            if (recordItem != null)
            {
                return recordItem.BitOffset;
            }
            else return 0;
        }

        /// <summary>
        /// Gets the raw value of this <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The raw value of this <see cref="Types.RecordItem_t"/> object.</returns>
        public byte[] GetRawValue()
        {
            // Returns null, not an empty array, when the item cannot be resolved.
            RecordItem_t recordItem = GetRecordItem();
            if (recordItem != null)
            {
                return recordItem.GetRawData();
            }
            else return null;
        }

        /// <summary>
        /// Gets the raw value of the parent <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The raw value of the parent <see cref="Types.RecordItem_t"/> object.</returns>
        public byte[] GetRawVariableValue()
        {
            // Returns the raw data of the whole parent variable, not only this item's data.
            return RecordItemRef.Variable.GetRawData();
        }

        /// <summary>
        /// A child object cannot have sub childs, so this always return false.
        /// </summary>
        /// <returns>False</returns>
        public bool CanExpand()
        {
            return false;
        }

        /// <summary>
        /// Checks if the property is readable.
        /// </summary>
        /// <returns>True if the property is readable. False otherwise.</returns>
        public override bool CanRead()
        {
            // read access is granted, hence no direct dependency to the read/write
            // access of the parent object
            Access segmentAccess = GetAccessRights();
            // HasFlag is true when every bit of ReadOnly is set in the access value, so any access
            // value that includes those bits grants read.
            if (segmentAccess.HasFlag(Access.ReadOnly)) return true;
            // SubidexAccessDenied means the item cannot be read on its own, so readability follows
            // the parent variable's read right rather than anything set on the item.
            if (segmentAccess == Access.SubidexAccessDenied)
            {
                // but direct dependency in case of subindex access
                // regardless what the record item supports, what counts is what
                // the parent record supports
                return RecordItemRef.Variable.AccessRights.Read;
            }
            // Any other access value, for example one that carries only write bits, makes the item
            // not readable.
            return false;
        }

        /// <summary>
        /// Checks if the property is writable.
        /// </summary>
        /// <returns>True if the property is writable. False otherwise.</returns>
        public override bool CanWrite()
        {
            // write access is granted, hence no direct dependency to the read/write
            // access of the parent object
            Access segmentAccess = GetAccessRights();
            // Same rule as CanRead, mirrored for the WriteOnly bits and the variable's write
            // right.
            if (segmentAccess.HasFlag(Access.WriteOnly)) return true;
            if (segmentAccess == Access.SubidexAccessDenied)
            {
                // but direct dependency in case of subindex access
                // regardless what the record item supports, what counts is what
                // the parent record supports
                return RecordItemRef.Variable.AccessRights.Write;
            }
            return false;

        }

        /// <summary>
        /// Gets a <see cref="System.Collections.Generic.List{Types.RecordItemModel_t}"/> with underlying <see cref="RecordItemModel_t"/> objects.
        /// </summary>
        /// <returns>A <see cref="System.Collections.Generic.List{Types.RecordItemModel_t}"/> with underlying <see cref="RecordItemModel_t"/> objects.</returns>
        public List<AbstractModelBase_t> Childs()
        {
            // A new empty list is created on every call, so callers can change it without
            // affecting this element.
            return new List<AbstractModelBase_t>();
        }

        /// <summary>
        /// Gets the root element.
        /// </summary>
        /// <returns>The root element.</returns>
        public AbstractModelBase_t GetRoot()
        {
            // The constructor does not check rootElement, so this can be null.
            return _root;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        /// <returns><c>true</c> if this instance is visible; otherwise, <c>false</c>.</returns>
        public bool IsVisible()
        {
            return true;
        }

        /// <summary>
        /// Gets the type information string of the selected element.
        /// </summary>
        /// <returns>The type information string of the selected element.</returns>
        public override string GetTypeInfo()
        {
            var recordItem = GetRecordItem();
            if (recordItem != null)
                return recordItem.SimpleDatatype.GetTypeInfo();
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets the additional type information string of the selected element.
        /// </summary>
        /// <returns>The additional type information string of the selected element.</returns>
        public override string GetTypeAdditionalInfo()
        {
            var recordItem = GetRecordItem();
            if (recordItem != null)
                return recordItem.SimpleDatatype.GetTypeAdditionalInfo();
            else
                return String.Empty;
        }

        /// <summary>
        /// Gets the localized name of the current <see cref="Types.RecordItem_t"/> object defined in the IODD.
        /// </summary>
        /// <returns>A string denoting the name of the IODD item. If it does not contain a Name-element, the return value is empty.</returns>
        public override string GetName()
        {
            var recordItem = GetRecordItem();
            if (recordItem != null)
                return recordItem.Name.Value;
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets the localized description of the current ISDU object defined in the IODD.
        /// </summary>
        /// <returns>A string denoting the description of the IODD item. If it does not contain a Description-element, a "Not available" string is returned.</returns>
        public override string GetDescription()
        {
            var recordItem = GetRecordItem();
            // A missing item and a missing Description both yield the localized resource text, not
            // an empty string.
            if (recordItem != null && recordItem.Description != null)
                return recordItem.Description.Value;
            else
                return TextResource.recordItemGetDescriptionString;
        }

        /// <summary>
        /// Gets the access rights of the current <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The access rights on the IODD item.</returns>
        public override Access GetAccessRights()
        {
            // handle data type record and see if subindex access is supported
            if ((RecordItemRef.Variable.Datatype is ComplexDatatype_t) &&
                !((ComplexDatatype_t)RecordItemRef.Variable.Datatype).SubindexAccessSupported)
            {
                // A record without subindex access ends the check here, before any restriction is
                // looked at. Restrictions on the reference or the item therefore never apply to
                // it, and CanRead and CanWrite defer to the variable's own rights.
                return Access.SubidexAccessDenied;
            }
            
            // handle data type process data and see if subindex access is supported
            // what Iolinker actually does is that it checks the subindex access support
            // of the datatype record ProcessDataInput/Output and this depends whether
            // its the OUT or IN in the parameter model
            // hence we need the actual process data types, the union and not the ProcessDataParam
            // here contrary to the model gui and several other value gets implemented
            if (RecordItemRef.Variable.Datatype is ProcessDataUnion_t) 
            {
                // The union has no subindex flag of its own, so the flag is read from the datatype
                // behind ProcessDataInOut. A null ProcessDataInOut or a non-complex datatype falls
                // through to the restriction checks below.
                ProcessDataUnion_t pdUnion = (ProcessDataUnion_t)RecordItemRef.Variable.Datatype;
                if (pdUnion.ProcessDataInOut != null)
                {
                    if ((pdUnion.ProcessDataInOut.Datatype is ComplexDatatype_t) &&
                        !((ComplexDatatype_t)pdUnion.ProcessDataInOut.Datatype).SubindexAccessSupported)
                    {
                        return Access.SubidexAccessDenied;
                    }
                }
            }

            // a restriction set at the record item reference takes precedence
            if ((RecordItemRef.AccessRightRestriction != null) && RecordItemRef.AccessRightRestriction.IsRestricted)
            {
                // A restriction on the reference wins over one on the record item, and either wins
                // over the variable's rights. A restriction object that exists but is not
                // restricted is ignored.
                return RecordItemRef.AccessRightRestriction.GetAccessRightsDescription();
            }

            // then a restriction set at the record item itself
            RecordItem_t recordItem = GetRecordItem();
            if (recordItem != null)
            {
                if ((recordItem.AccessRightRestriction != null) && recordItem.AccessRightRestriction.IsRestricted)
                {
                    return recordItem.AccessRightRestriction.GetAccessRightsDescription();
                }
            }

            // Fallback when no restriction applies: the rights of the whole variable.
            return RecordItemRef.Variable.AccessRights.GetAccessRightsDescription();
        }

        /// <summary>
        /// Gets the string-representation of the value. If the <see cref="Types.RecordItem_t"/> object has an associated <see cref="Types.SingleValue_t"/>, the value is replaced with the corresponding name.
        /// </summary>
        /// <returns>A string representation of the value of the IODD item.</returns>
        public override string GetValue()
        {
            var recordItem = GetRecordItem();
            if (recordItem != null)
                return recordItem.SimpleDatatype.GetValue();
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets the actual value in the same representation as in the IODD file.
        /// </summary>
        /// <returns>The actual value of the current object as a <see cref="System.String"/>.</returns>
        public override string GetActualValue()
        {
            var recordItem = GetRecordItem();
            // The null display format, offset 0 and gradient 1 are the same neutral arguments that
            // GetSingleValues and GetValueRanges pass. The reference's own offset and gradient are
            // therefore not applied here.
            if (recordItem != null)
                // subbase and multiplikator is not relevant here
                return recordItem.SimpleDatatype.GetActualValue(null, 0, 1);
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets the string-representation of the value, formatted according the display format of the parameter ref, if available. Instead of the formatted value, SingleValues can also be returned.
        /// </summary>
        /// <returns>A string representation of the value of the IODD item, formatted according the display format of the parameter ref, if available.</returns>
        public override string GetFormattedValue()
        {
            var recordItem = GetRecordItem();
            if (recordItem != null)
            {
                // Only numeric datatypes are formatted with the reference's display format, offset
                // and gradient. Other types fall back to GetValue and ignore those settings.
                if (recordItem.SimpleDatatype is NumericType_t)
                {
                    return ((NumericType_t)recordItem.SimpleDatatype).GetFormattedValue(
                        RecordItemRef.DisplayFormat, RecordItemRef.Offset, RecordItemRef.Gradient);
                }
                else return recordItem.SimpleDatatype.GetValue();
            }
            else return string.Empty;
        }

        /// <summary>
        /// Gets the string-representation of the data storage value.
        /// </summary>
        /// <returns>A string representation of the data storage value of the IODD item.</returns>
        public String GetDataStorageValue()
        {
            var recordItem = GetRecordItem();
            if (recordItem != null)
            {
                if (recordItem.SimpleDatatype is NumericType_t)
                {
					// Same split as GetFormattedValue: numeric types use the reference's
					// formatting, and others get no display format, offset 0 and gradient 1.
					return ((NumericType_t)recordItem.SimpleDatatype).GetDataStorageValue(
						RecordItemRef.DisplayFormat, RecordItemRef.Offset, RecordItemRef.Gradient);
                }
                else return recordItem.SimpleDatatype.GetDataStorageValue(null, 0, 1);
            }
            else return string.Empty;
        }

        /// <summary>
        /// Tries to set the value of an editable IODD item.
        /// </summary>        
        /// <param name="value">The new value as a <see cref="System.String"/>.</param>
        /// <param name="errorMessage">An error message in case the method fails.</param>
        /// <returns>True if the value was changed successfully, false if it was unchanged and throws an exception on error.</returns>
        public override bool TrySetValue(string value, out string errorMessage)
        {
            // Without a resolved record item nothing is written. The method returns false and
            // errorMessage is empty, so callers get no text for the refusal.
            var recordItem = GetRecordItem();
            if (recordItem != null)
                return recordItem.SimpleDatatype.TrySetValue(value, out errorMessage);
            else
            {
                errorMessage = String.Empty;
                return false;
            }
        }

        /// <summary>
        /// Tries to set the value of an editable Variable_t object, formatted according the display format of the parameter ref, if available.
        /// </summary>        
        /// <param name="value">The new value as a <see cref="System.String"/>.</param>
        /// <param name="errorMessage">An error message in case the method fails.</param>
        /// <returns>True if the value was changed successfully, false if it was unchanged and throws an exception on error.</returns>
        public override bool TrySetFormattedValue(string value, out string errorMessage)
        {
            var recordItem = GetRecordItem();
            if (recordItem != null)
            {
                if (recordItem.SimpleDatatype is NumericType_t)
                {
                    // Numeric input is parsed with the same display format, offset and gradient
                    // that GetFormattedValue uses, so a value typed as displayed maps back to the
                    // stored value. Other datatypes use the plain TrySetValue.
                    return ((NumericType_t)recordItem.SimpleDatatype)
						.TrySetFormattedValue(value, out errorMessage, RecordItemRef.DisplayFormat, RecordItemRef.Offset, RecordItemRef.Gradient);
                }
                else return recordItem.SimpleDatatype.TrySetValue(value, out errorMessage);
            }
            else
            {
                errorMessage = String.Empty;
                return false;
            }
        }


        /// <summary>
        /// Gets the value of the unit code attribute
        /// </summary>
        /// <returns>The string representing the unit of the element.</returns>
        public string GetUnit()
        {
			// Empty string when the reference has no unit code.
			if (RecordItemRef.UnitCode != null)
				return RecordItemRef.UnitCode.Unit.ToString();
			else
				return string.Empty;
        }

        /// <summary>
        /// Gets the <see cref="Types.RecordItem_t"/> object.
        /// </summary>
        /// <returns>The <see cref="Types.RecordItem_t"/> object.</returns>
        public RecordItem_t GetRecordItem()
        {
            // special case in parameters is for DirectParameters 0
            // that can define a process data union datatype
            // key is index 0, subindex 3, i.e. DirectParameters 0/2
            // so just return the DirectParameters1 record item
            if (RecordItemRef.Variable.Datatype is ProcessDataUnion_t)
            {
                // For a process data union the item is not taken from RecordItemRef.RecordItem. It
                // is looked up by RecordItemRef.Subindex in the record that ProcessDataInOut
                // points to. A null ProcessDataInOut, or a datatype that is not a Record_t, gives
                // null, and the getters in this class then fall back to 0, an empty string, null
                // or a default state.
                ProcessDataUnion_t union = (ProcessDataUnion_t)RecordItemRef.Variable.Datatype;
                if ((union.ProcessDataInOut != null) && (union.ProcessDataInOut.Datatype is Record_t))
                {
                    // search for the record item and return it
                    return ((Record_t)union.ProcessDataInOut.Datatype).GetRecordItem(RecordItemRef.Subindex);                    
                }
                else return null;
            }
            else
            {
                // no problem, just take the RecordItemRef
                return RecordItemRef.RecordItem;
            }
        }

        /// <summary>
        /// Gets the parent object.
        /// </summary>
        /// <returns>the parent <see cref="Types.RecordItem_t"/> object.</returns>
        public Variable_t GetRecordItemVariable()
        {
            return RecordItemRef.Variable;
        }

        /// <summary>
        /// Gets the state of this element.
        /// </summary>
        /// <returns>The state of this element.</returns>
        public ValueState GetValueState()
        {
            // ValueState.Default is returned when the item cannot be resolved.
            RecordItem_t seg = GetRecordItem();
            if (seg != null)
            {
                return seg.SimpleDatatype.ValueState;
            }
            else return ValueState.Default;
        }

        /// <summary>
        /// Checks if the underlying data type specification of the "worst" data storage value state, i.e. the one
        /// that shows up at lowest priority in the gui, etc. A not in data storage state is the lowest, then no gradient,
        /// then a value state, and finally a gradient with a value state as higest. Both the value state and value
        /// are read from the underlying RecordItem_t elements.
        /// </summary>
        /// <returns>
        ///		A <see cref="DataStorageValueState" /> which indicates if this model is part of the data storage or not.
        /// </returns>
        public DataStorageValueState GetDataStorageValueState()
        {
            // precedence of non-storage variables
            // overrule data storage of record item, datatype record, datatype process data
            if ((!RecordItemRef.Variable.AccessRights.Read) || (!RecordItemRef.Variable.AccessRights.Write))
            {
                // A variable that is not both readable and writable is never in data storage,
                // whatever the record item or its datatype reports. These variable checks must
                // stay ahead of the item checks.
                return DataStorageValueState.NotInDataStorage;
            }
            if (RecordItemRef.Variable.ExcludedFromDataStorage)
            {
                return DataStorageValueState.NotInDataStorage;
            }

            RecordItem_t seg = GetRecordItem();
            if (seg != null)
            {
                // overrule value state of datatype
                // if the element in the record is excluded from data storage

                if ((seg.RecordItemInfo != null) && (seg.RecordItemInfo.ExcludedFromDataStorage))
                {
                    // An item excluded through its RecordItemInfo is dropped even if its datatype
                    // reports a storage state.
                    return DataStorageValueState.NotInDataStorage;
                }

                // Only when no exclusion applies does the datatype's own state decide.
                return seg.SimpleDatatype.GetDataStorageValueState();
            }
            else return DataStorageValueState.NotInDataStorage;            
        }

        /// <summary>
        /// Gets the gradient of the formatted value, if available.
        /// </summary>
        /// <returns>The Gradient of the formatted value, if available.</returns>
        public decimal GetGradient()
        {
            return RecordItemRef.Gradient;
        }
        /// <summary>
        /// Gets the offset of the formatted value, if available.
        /// </summary>
        /// <returns>The Offset of the formatted value, if available.</returns>
        public decimal GetOffset()
        {
            return RecordItemRef.Offset;
        }
        /// <summary>
        /// Gets the display format of the value, if available.
        /// </summary>
        /// <returns>The DisplayFormat of the value, if available.</returns>
        public DisplayFormat_t GetDisplayFormat()
        {
            return RecordItemRef.DisplayFormat;
        }

        /// <summary>
        /// Returns the datatype of this model.
        /// It also replaces a simple datatype with a referenced complex datatype, if any.
        /// </summary>
        /// <returns>The datatype of this model</returns>
        public override IODD.Datatypes.Datatype_t GetDatatype()
        {
            // Null when the item cannot be resolved; the single value and value range getters
            // below check for this.
            var recordItem = GetRecordItem();
            if (recordItem != null)
                return recordItem.SimpleDatatype;
            else
                return null;
        }

        /// <summary>
        /// Returns the <see cref="SingleValueModel_t"/>s with the actual values.
        /// </summary>
        /// <returns>The actual value</returns>
        public override List<SingleValueModel_t> GetSingleValues()
        {
            var datatype = GetDatatype();
            // The unformatted lists use no display format, offset 0 and gradient 1, while the
            // formatted variants below pass the reference's values. A missing or non-numeric
            // datatype gives an empty list, never null.
            if (datatype != null && datatype is NumericType_t)
                return FormatSingleValues((NumericType_t)datatype, null, 0, 1);
            else return new List<SingleValueModel_t>();
        }

        /// <summary>
        /// Returns the <see cref="ValueRangeModel_t"/> with the actual values.
        /// </summary>
        /// <returns>The actual value</returns>
        public override List<ValueRangeModel_t> GetValueRanges()
        {
            var datatype = GetDatatype();
            if (datatype != null && datatype is NumericType_t)
                return FormatValueRanges((NumericType_t)datatype, null, 0, 1);
            else return new List<ValueRangeModel_t>();
        }

        /// <summary>
        /// Returns the <see cref="SingleValueModel_t"/>s with the actual values, as they are displayed.
        /// </summary>
        /// <returns>The list of single values.</returns>
        public override List<SingleValueModel_t> GetFormattedSingleValues()
        {
            var datatype = GetDatatype();
            if (datatype != null && datatype is NumericType_t)
                return FormatSingleValues((NumericType_t)datatype, GetDisplayFormat(), GetOffset(), GetGradient());
            else return new List<SingleValueModel_t>();
        }

        /// <summary>
        /// Returns the <see cref="ValueRangeModel_t"/> with the actual values, as they are displayed.
        /// </summary>
        /// <returns>The value range.</returns>
        public override List<ValueRangeModel_t> GetFormattedValueRanges()
        {
            var datatype = GetDatatype();
            if (datatype != null && datatype is NumericType_t)
                return FormatValueRanges((NumericType_t)datatype, GetDisplayFormat(), GetOffset(), GetGradient());
            else return new List<ValueRangeModel_t>();
        }

        /// <summary>
        /// Checks if the underlying variable is a <see cref="Types.DirectParameterOverlay"/>.
        /// </summary>
        /// <returns>True if this objects origin is a direct parameter overlay, false otherwise.</returns>
        public bool IsDirectParameterOverlay()
        {
            return RecordItemRef.Variable is DirectParameterOverlay;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Models.RecordItemModel_t" /> class from the specified <see cref="Types.RecordItemRef_t" /> object.
        /// </summary>
        /// <param name="rootElement">The root element.</param>
        /// <param name="recordItemRef">The the <see cref="Types.RecordItemRef_t" /> object with the containing value.</param>
        public RecordItemModel_t(AbstractModelBase_t rootElement, RecordItemRef_t recordItemRef)
        {
            // sanity check to ensure the record item reference
            if (recordItemRef == null)
                throw new ArgumentNullException("recordItemRef");

            // keep the reference to the root elements
            this._root = rootElement;

            // keep the reference to the parameter reference collection
            this._recordItemRef = recordItemRef;
        }
        #endregion

    }
}
