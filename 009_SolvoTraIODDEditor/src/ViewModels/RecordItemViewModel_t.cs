/*
 * Makes one record item editable through text and index properties, reading and writing the
 * wrapped RecordItem_t directly. Subindex and bit offset accept decimal or hexadecimal text. The
 * subindex is kept equal in the item and in its RecordItemInfo, which the constructor creates when
 * missing. An optional datatype collection lets the datatype text show the size of a referenced
 * datatype. CompareTo orders items by subindex.
 */
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public class RecordItemViewModel_t : ViewModelBase_t, IComparable
    {

        /// <summary>
        /// The wrapped item. The constructor guarantees its RecordItemInfo is not null, so the info
        /// properties read it without checks.
        /// </summary>
        private readonly RecordItem_t _recordItem;

        public RecordItem_t RecordItemModel
        {
            get { return _recordItem; }
        }

        #region [General Things]
        /// <summary>
        /// Taken from the inline simple datatype. A referenced datatype's size is looked up in the
        /// collection by DatatypeDescriptor instead.
        /// </summary>
        public int BitLength { get { return ((Datatype_t)_recordItem.SimpleDatatype).GetBitLength(); } }

        public byte Subindex
        {
            get
            {
                return _recordItem.Subindex;
            }
            set
            {
                // Both copies of the subindex are written together so the item and its info agree.
                // Unchanged values raise no notification.
                if(_recordItem.Subindex != value)
                {
                    _recordItem.Subindex = value;
                    _recordItem.RecordItemInfo.Subindex = value;
                    OnPropertyChanged("Subindex");
                }
            }
        }

        public string SetGetSubindex
        {
            get
            {
                return _recordItem.Subindex.ToString();
            }
            set
            {
                byte newSubindex = 0x00;

                try
                {
                    // Decimal is tried first, so "10" means 10 and only "0x10" gives 16. Bare hex
                    // such as "1A" fails as decimal and then parses as 26.
                    if (byte.TryParse(value, out newSubindex) || byte.TryParse(value.Replace("0x",string.Empty),NumberStyles.HexNumber, CultureInfo.InvariantCulture, out newSubindex))
                    {
                        Subindex = newSubindex;
                    }
                    else
                    {
                        // Invalid text ends in the empty catch; null text gets there too, because
                        // it fails at Replace. The model stays unchanged, and the finally
                        // notification restores the shown value.
                        throw new Exception("The input string was not in correct format (8bit unsigned integer).");
                    }
                }
                catch
                {
                }
                finally
                {
                    OnPropertyChanged("SetGetSubindex");
                }
            }
        }

        /// <summary>
        /// Numeric form of the bit offset that BitOffset edits as text.
        /// </summary>
        public ushort BitOffsetValue
        {
            get
            {
                return _recordItem.BitOffset;
            }
        }

        public string BitOffset
        {
            get
            {
                return _recordItem.BitOffset.ToString();
            }
            set
            {
                ushort newBitOffet = 0x00;

                try
                {
                    // Same decimal-then-hex order as SetGetSubindex, but 16-bit. So "0x100" gives
                    // 256, and "70000" fails both ways.
                    if (ushort.TryParse(value, out newBitOffet) || ushort.TryParse(value.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out newBitOffet))
                    {
                        _recordItem.BitOffset = newBitOffet;
                    }
                    else
                    {
                        // As with the subindex, this exception only reaches the empty catch. The
                        // offset is kept, and the notification restores the text.
                        throw new Exception("The input string was not in correct format (16bit unsigned integer).");
                    }
                }
                catch
                {
                }
                finally
                {
                    OnPropertyChanged("BitOffset");
                }
            }
        }

        //0 - None
        //1 - RO
        //2 - WO
        //3 - RW
        public int AccessRightRestrictionSelectedIndex
        {
            get
            {
                // A missing or unrestricted restriction maps to index 0.
                if (_recordItem.AccessRightRestriction == null || !_recordItem.AccessRightRestriction.IsRestricted)
                {
                    return 0;
                }
                if (_recordItem.AccessRightRestriction.Read && !_recordItem.AccessRightRestriction.Write)
                {
                    return 1;
                }
                if (_recordItem.AccessRightRestriction.Write && !_recordItem.AccessRightRestriction.Read)
                {
                    return 2;
                }
                if (_recordItem.AccessRightRestriction.ReadWrite)
                {
                    return 3;
                }
                // Any other combination also falls back to 0.
                return 0;
            }
            set
            {
                // Reselecting the current index does nothing, so an existing restriction object is
                // not replaced.
                if (value == AccessRightRestrictionSelectedIndex) { return; }
                if (value == 0)
                {
                    _recordItem.AccessRightRestriction = null;
                }
                else if (value == 1)
                {
                    // Indexes 1 to 3 pass (true, false), (false, true) and (true, true) to the
                    // restriction constructor.
                    _recordItem.AccessRightRestriction = new AccessRightsRestriction_t(true, false);
                }
                else if (value == 2)
                {
                    _recordItem.AccessRightRestriction = new AccessRightsRestriction_t(false, true);
                }
                else if (value == 3)
                {
                    _recordItem.AccessRightRestriction = new AccessRightsRestriction_t(true, true);
                }
                else //should never happen
                {
                    // Out-of-range indexes clear the restriction, just like index 0.
                    _recordItem.AccessRightRestriction = null;
                }
                OnPropertyChanged("AccessRightRestrictionSelectedIndex");
            }
        }

        public string Name
        {
            get { return _recordItem.Name == null ? string.Empty : _recordItem.Name.Value; }
            set
            {
                // Null is ignored. Other text is written into the existing name reference, and no
                // notification is raised.
                if (value!=null)
                {
                    _recordItem.Name.Value = value;
                }
            }
        }

        public string Description
        {
            get { return _recordItem.Description == null ? string.Empty : _recordItem.Description.Value; }
            set
            {
                if (_recordItem.Description == null)
                {
                    _recordItem.Description = new TextRef_t();
                }
                // Empty text removes the description from the item. Other text goes into the
                // existing reference, or into the one created just above.
                if (string.IsNullOrEmpty(value))
                {
                    _recordItem.Description = null;
                }
                else
                {
                    _recordItem.Description.Value = value;
                }
                OnPropertyChanged("Description");
            }
        }

        public string DatatypeDescriptor
        {
            get
            {
                if (_recordItem.DatatypeRef != null)
                {


                    string bitLengthsDatatype = "";

                    // Without a collection, or without a datatype whose Id matches the reference,
                    // only the referenced id is shown.
                    if (_dataTypeCollection != null)
                    {
                        foreach (Datatype_t dt in _dataTypeCollection)
                        {
                            if (dt.Id == _recordItem.DatatypeRef.DatatypeId)
                            {
                                int bl = dt.GetBitLength();

                                // Whole bytes are shown in bytes and other sizes in bits: 16 bits
                                // gives " (2 byte)" and 12 bits gives " (12 bit)". If several
                                // entries match, the last one wins.
                                bitLengthsDatatype = bl % 8 == 0 ? " (" + (bl/8).ToString() + " byte)" : " (" + bl.ToString() + " bit)";
                            }
                        }
                    }

                    return _recordItem.DatatypeRef.DatatypeId + bitLengthsDatatype;
                }
                // Simple datatypes show their type info with the same size suffix, computed from
                // BitLength.
                return ((Datatype_t)_recordItem.SimpleDatatype).GetTypeInfo() + (BitLength % 8 == 0 ? " (" + (BitLength / 8).ToString() + " byte)" : " (" + BitLength.ToString() + " bit)");
            }
        }

        public string Rights
        {
            get
            {
                if (_recordItem.AccessRightRestriction == null)
                {
                    return string.Empty;
                }
                // Read plus write gives "RW" and read alone gives "RO". Write-only returns empty
                // text, like no restriction.
                if (_recordItem.AccessRightRestriction.Read && _recordItem.AccessRightRestriction.Write)
                {
                    return "RW";
                }
                if (_recordItem.AccessRightRestriction.Read && !_recordItem.AccessRightRestriction.Write)
                {
                    return "RO";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A view-only flag that is not stored in the model.
        /// </summary>
        private bool _isDefaultValueEnabled;
        /// <summary>
        /// Set only by the second constructor and null otherwise.
        /// </summary>
        private List<Datatype_t> _dataTypeCollection;

        public bool IsDefaultValueEnabled
        {
            get
            {                
                return _isDefaultValueEnabled;
            }
            set
            {
                if (_isDefaultValueEnabled != value)
                {
                    _isDefaultValueEnabled = value;
                    OnPropertyChanged("IsDefaultValueEnabled");
                }
            }
        }
        #endregion

        #region (some) RecordItemInfo
        public bool ModifiesOtherVariables
        {
            // This flag, ExcludedFromDataStorage and DefaultValue pass straight through to
            // RecordItemInfo and notify only on change.
            get { return _recordItem.RecordItemInfo.ModifiesOtherVariables; }
            set
            {
                if (ModifiesOtherVariables != value)
                {
                    _recordItem.RecordItemInfo.ModifiesOtherVariables = value;
                    OnPropertyChanged("ModifiesOtherVariables");
                }
            }
        }

        public bool ExcludedFromDataStorage
        {
            get { return _recordItem.RecordItemInfo.ExcludedFromDataStorage; }
            set
            {
                if (ExcludedFromDataStorage != value)
                {
                    _recordItem.RecordItemInfo.ExcludedFromDataStorage = value;
                    OnPropertyChanged("ExcludedFromDataStorage");
                }
            }
        }

        public string DefaultValue
        {
            get { return _recordItem.RecordItemInfo.DefaultValue; }
            set
            {
                if (DefaultValue != value)
                {
                    // Stored as text, without parsing against the datatype.
                    _recordItem.RecordItemInfo.DefaultValue = value;
                    OnPropertyChanged("DefaultValue");
                }
            }
        }
        #endregion

        public int CompareTo(object obj)
        {
            // Null, and any object whose exact type differs (subclasses included), returns -1, so
            // this item sorts before them.
            if (obj == null)
            {
                return -1;
            }
            if (obj.GetType() != typeof(RecordItemViewModel_t))
            {
                return -1;
            }
            // Orders by subindex, so subindex 3 against 5 gives a negative result.
            return Subindex.CompareTo((((RecordItemViewModel_t)obj).Subindex));
        }

        public RecordItemViewModel_t(RecordItem_t recordItem)
        {
            _recordItem = recordItem ?? throw new ArgumentNullException("recordItem");
            // Missing info is created with the item's subindex, so both copies start equal.
            if (_recordItem.RecordItemInfo == null)
            {
                _recordItem.RecordItemInfo = new RecordItemInfo_t { Subindex = recordItem.Subindex };
            }
        }

        public RecordItemViewModel_t(RecordItem_t recordItem, List<Datatype_t> dataTypeCollection) : this(recordItem)
        {
            // Chains to the first constructor, which checks the item, and then requires a non-null
            // collection.
            _dataTypeCollection = dataTypeCollection ?? throw new ArgumentNullException("dataTypeCollection");
        }
    }
}
