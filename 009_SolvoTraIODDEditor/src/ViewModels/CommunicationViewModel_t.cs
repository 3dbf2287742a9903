/*
 * Maps one communication network profile, wired or wireless, to bindable properties that read and
 * write its physical-layer settings and raise change notifications. The backing profile is never
 * null, because the constructor creates a wired profile and the CommNetworkProfile setter ignores
 * null. The network type comes from the profile's runtime type, so choosing a different type
 * through CommNetworkType or CommNetworkTypeSelectedIndex builds a fresh profile and clears
 * Connections. When the other profile kind is held, wired-only and wireless-only properties read a
 * default and drop writes, but they still raise their notifications. Several wired flags share the
 * single MSequenceCapability byte: bit 0 holds ISDU support, bits 1–3 the operate type code and
 * bits 4–5 the preoperate type.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;

// ReSharper disable InconsistentNaming

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// Class for CommunicationNetworkProfile Section of the Iodd File
    /// </summary>
    [Serializable]
    public sealed class CommunicationViewModel_t : ViewModelBase_t
    {
        #region Private Fields

        /// <summary>
        /// The process data lengths are kept only in this view model and are never written into the
        /// profile, so a profile swap leaves them unchanged.
        /// </summary>
        private int _processDataInLength;
        private int _processDataOutLength;
        /// <summary>
        /// Connections exposes this same instance for the object's whole lifetime, and this class
        /// only ever clears it, on a network type change.
        /// </summary>
        private readonly ObservableCollection<ConnectionViewModel_t> _connections = new ObservableCollection<ConnectionViewModel_t>();
        private CommNetworkProfileBase_t _commNetworkProfile;
        /// <summary>
        /// The cached operate mode is written into bits 1–3 of MSequenceCapability but never read
        /// back from them, so loading a profile does not change it.
        /// </summary>
        private OperateModeType _operateType;
        /// <summary>
        /// PreoperateType returns this cached preoperate mode, while PreoperateTypeIndex decodes
        /// bits 4–5 of the profile, so the two can disagree after a profile is loaded.
        /// </summary>
        private PreoperateModeType _preoperateModeType;
        /// <summary>
        /// This flag mirrors the profile kind for IsWired, IsWireless and the selector index, and
        /// it starts true to match the wired profile the constructor builds.
        /// </summary>
        private bool _isWiredNetwork = true;

        #endregion Private Fields

        #region Public Constructors

        public CommunicationViewModel_t()
        {
            _commNetworkProfile = new CommNetworkProfile_t();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// This is wireless-only and reads false for a wired profile. Setting it changes only the
        /// flag, so CommNetworkType then reports WirelessBridge or Wireless without replacing the
        /// profile or clearing Connections.
        /// </summary>
        public bool IsABridge
        {
            get
            {
                return _commNetworkProfile is WirelessCommNetworkProfile_t profile && profile.TransportLayers.PhysicalLayer.IsBridge;
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.IsBridge = value;
                }
                OnPropertyChanged(nameof(IsABridge));
            }
        }

        /// <summary>
        /// The getter reads CommNetworkProfile without a null check and depends on the profile
        /// never being null. The setter raises a notification only when the value actually changes.
        /// </summary>
        public bool CompatibleWith
        {
            get
            {
                return CommNetworkProfile.CompatibleWith;
            }
            set
            {
                if (CommNetworkProfile != null && (CommNetworkProfile.CompatibleWith != value))
                {
                    CommNetworkProfile.CompatibleWith = value;
                    OnPropertyChanged(nameof(CompatibleWith));
                }
            }
        }

        /// <summary>
        /// The selector index maps 0 to wired and 1 to wireless, and any other value is ignored.
        /// Selecting 1 while a bridge profile is held still counts as a change, because
        /// CommNetworkType reports WirelessBridge, so a fresh wireless profile replaces the bridge
        /// profile.
        /// </summary>
        public int CommNetworkTypeSelectedIndex
        {
            get
            {
                return _isWiredNetwork ? 0 : 1;
            }
            set
            {
                switch (value)
                {
                    case 0:
                        _isWiredNetwork = true;
                        CommNetworkType = NetworkType.Wired;
                        break;
                    case 1:
                        _isWiredNetwork = false;
                        CommNetworkType = NetworkType.Wireless;
                        break;
                }
            }
        }

        /// <summary>
        /// The value is read from the application session settings on every access, and within this
        /// class only the CommNetworkProfile setter re-notifies the visibility properties that
        /// depend on it.
        /// </summary>
        public bool IsWirelessDraft
        {
            get
            {
                return ApplicationSettings_t.GetInstance().SessionSettings.IsV113WirelessDraft;
            }
        }

        public bool IsWired { get { return _isWiredNetwork; } }
        public bool IsWireless { get { return !_isWiredNetwork; } }

        /// <summary>
        /// These are row heights for the view: wired rows size automatically when the network is
        /// wired and collapse to zero otherwise.
        /// </summary>
        public GridLength WiredVisibility
        {
            get
            {
                if (!IsWired)
                {
                    return new GridLength(0);
                }
                return new GridLength(1, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Wireless rows get a fixed height of 32 when the network is wireless and zero otherwise.
        /// </summary>
        public GridLength WirelessVisibility
        {
            get
            {
                if (!IsWireless)
                {
                    return new GridLength(0);
                }
                return new GridLength(32);
            }
        }

        /// <summary>
        /// There are three outcomes: 64 for wired, 32 for wireless outside the draft setting, and 0
        /// for wireless under the draft setting, where V113WirelessMinCycleTimeVisibility shows its
        /// auto-sized row instead.
        /// </summary>
        public GridLength MinCycleTimeVisibility
        {
            get
            {
                if (IsWired)
                {
                    return new GridLength(64);
                }
                if (!IsWireless || IsWirelessDraft)
                {
                    return new GridLength(0);
                }
                return new GridLength(32);
            }
        }

        public GridLength V113WirelessMinCycleTimeVisibility
        {
            get
            {
                if (IsWireless && IsWirelessDraft)
                {
                    return new GridLength(1, GridUnitType.Auto);
                }
                return new GridLength(0);
            }
        }

        /// <summary>
        /// The type is derived rather than stored. A wired profile, or any other profile kind,
        /// gives Wired, and a wireless profile gives WirelessBridge or Wireless depending on its
        /// bridge flag.
        /// </summary>
        public NetworkType CommNetworkType
        {
            get
            {
                if (_commNetworkProfile is CommNetworkProfile_t)
                {
                    return NetworkType.Wired;
                }

                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    return profile.TransportLayers.PhysicalLayer.IsBridge ? NetworkType.WirelessBridge : NetworkType.Wireless;
                }

                return NetworkType.Wired;
            }
            set
            {
                // Only a real change rebuilds the profile, but any different value, including
                // Wireless versus WirelessBridge, discards the old profile together with all its
                // settings.
                if (CommNetworkType != value)
                {
                    switch (value)
                    {
                        case NetworkType.Wired:
                            // Assigning through the property raises the full set of notifications,
                            // and IsduSupported then sets bit 0 of the new profile's
                            // MSequenceCapability.
                            CommNetworkProfile = new CommNetworkProfile_t();
                            IsduSupported = true;
                            break;
                        default:
                            // Wireless and WirelessBridge both build the same wireless profile,
                            // and the bridge flag is not set here, so CommNetworkType afterwards
                            // reflects whatever bridge flag the new profile starts with.
                            var profile = new WirelessCommNetworkProfile_t();
                            CommNetworkProfile = profile;
                            break;

                    }
                    // The connections were built for the previous profile kind, so they are
                    // dropped on every type change.
                    _connections.Clear();
                }
            }
        }

        public int ProcessDataOutLength
        {
            get
            {
                return _processDataOutLength;
            }
            set
            {
                _processDataOutLength = value;
                OnPropertyChanged("ProcessDataOutLength");
            }
        }

        public int ProcessDataInLength
        {
            get
            {
                return _processDataInLength;
            }
            set
            {
                _processDataInLength = value;
                OnPropertyChanged("ProcessDataInLength");
            }
        }

        /// <summary>
        /// Like the other wireless-only flags, this reads false on a wired profile, and a write
        /// there is dropped while the notification is still raised.
        /// </summary>
        public bool DoubleSlot
        {
            get
            {
                return _commNetworkProfile is WirelessCommNetworkProfile_t tmp && tmp.TransportLayers.PhysicalLayer.DoubleSlot;
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.DoubleSlot = value;
                }
                OnPropertyChanged(nameof(DoubleSlot));
            }
        }

        public bool IsLowPowerDevice
        {
            get
            {
                return _commNetworkProfile is WirelessCommNetworkProfile_t tmp && tmp.TransportLayers.PhysicalLayer.IsLowPowerDevice;
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.IsLowPowerDevice = value;
                }
                OnPropertyChanged(nameof(IsLowPowerDevice));
            }
        }

        public bool HasInternalAntenna
        {
            get
            {
                return _commNetworkProfile is WirelessCommNetworkProfile_t tmp && tmp.TransportLayers.PhysicalLayer.HasInternalAntenna;
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.HasInternalAntenna = value;
                }
                OnPropertyChanged(nameof(HasInternalAntenna));
            }
        }

        /// <summary>
        /// A wired profile reads the fixed fallback string and drops writes. After the property
        /// notification, the setter also fires OnPropChanged.
        /// </summary>
        public string IOLinkWirelessRevision
        {
            get
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t tmp)
                {
                    return tmp.IOLinkWirelessRevision;
                }
                //default value
                return "V1.1";
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t tmp)
                {
                    tmp.IOLinkWirelessRevision = value;
                }
                OnPropertyChanged(nameof(IOLinkWirelessRevision));
                OnPropChanged?.Invoke();
            }
        }

        /// <summary>
        /// A wired profile reads 0 and drops writes.
        /// </summary>
        public int MaxTxPower
        {
            get
            {
                return _commNetworkProfile is WirelessCommNetworkProfile_t tmp ? tmp.TransportLayers.PhysicalLayer.MaximumTxPower : 0;
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.MaximumTxPower = value;
                }
                OnPropertyChanged(nameof(MaxTxPower));
                OnPropChanged?.Invoke();
            }
        }

        /// <summary>
        /// This is bit 0 of MSequenceCapability. Example: clearing it on a capability of 0x0B gives
        /// 0x0B &amp; 0xFE = 0x0A, and setting it again gives 0x0B. A wireless profile always reads
        /// true.
        /// </summary>
        public bool IsduSupported
        {
            get
            {
                if (CommNetworkProfile is CommNetworkProfile_t tmp)
                {
                    return (tmp.TransportLayers.PhysicalLayer.MSequenceCapability & 0x01) == 0x01;
                }
                //default value for Wireless is True
                return true;
            }
            set
            {
                if (CommNetworkProfile is CommNetworkProfile_t profile)
                {
                    if (value)
                    {
                        profile.TransportLayers.PhysicalLayer.MSequenceCapability |= 0x01;
                    }
                    else
                    {
                        // Masking with 0xFE clears only bit 0 and keeps the operate bits and the
                        // preoperate bits.
                        profile.TransportLayers.PhysicalLayer.MSequenceCapability &= 0xfe;
                    }
                }
                OnPropertyChanged(nameof(IsduSupported));
                // MsequenceCapability is computed from the same byte, so its binding has to be
                // refreshed as well.
                OnPropertyChanged(nameof(MsequenceCapability));
            }
        }

        /// <summary>
        /// This is wired-only: a wireless profile reads false and drops writes.
        /// </summary>
        public bool SioSupported
        {
            get
            {
                return CommNetworkProfile is CommNetworkProfile_t tmp && tmp.TransportLayers.PhysicalLayer.SioSupported;
            }
            set
            {
                if (CommNetworkProfile is CommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.SioSupported = value;
                }
                OnPropertyChanged(nameof(SioSupported));
            }
        }

        public ObservableCollection<ConnectionViewModel_t> Connections { get { return _connections; } }

        /// <summary>
        /// Gets or sets the minimum cycle time in 100µs.
        /// </summary>
        /// <value>The min_cycle_time.</value>
        public uint MinCycleTime
        {
            // Both profile kinds keep the minimum cycle time on their physical layer, which is
            // cast to PhysicalLayer_t here. A profile of neither kind reads 0 and ignores writes.
            get
            {
                if (CommNetworkProfile is CommNetworkProfile_t tmp)
                {
                    return ((PhysicalLayer_t)tmp.TransportLayers.PhysicalLayer).MinCycleTime;
                }
                if (CommNetworkProfile is WirelessCommNetworkProfile_t tmpWireless)
                {
                    return ((PhysicalLayer_t)tmpWireless.TransportLayers.PhysicalLayer).MinCycleTime;
                }
                return default(uint);
            }
            set
            {
                if (CommNetworkProfile is CommNetworkProfile_t profile)
                {
                    ((PhysicalLayer_t)profile.TransportLayers.PhysicalLayer).MinCycleTime = value;
                }
                else if (CommNetworkProfile is WirelessCommNetworkProfile_t profileWireless)
                {
                    ((PhysicalLayer_t)profileWireless.TransportLayers.PhysicalLayer).MinCycleTime = value;
                }
                OnPropertyChanged(nameof(MinCycleTime));
                OnPropChanged?.Invoke();
            }
        }

        /// <summary>
        /// These are wireless-only cycle times for the in and out directions, and both read 0 on a
        /// wired profile.
        /// </summary>
        public uint WMinCycleTimeIn
        {
            get
            {
                return _commNetworkProfile is WirelessCommNetworkProfile_t tmp ? tmp.TransportLayers.PhysicalLayer.WMinCycleTimeIn : default(uint);
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.WMinCycleTimeIn = value;
                }
                OnPropertyChanged(nameof(WMinCycleTimeIn));
                OnPropChanged?.Invoke();
            }
        }

        public uint WMinCycleTimeOut
        {
            get
            {
                return _commNetworkProfile is WirelessCommNetworkProfile_t tmp ? tmp.TransportLayers.PhysicalLayer.WMinCycleTimeOut : default(uint);
            }
            set
            {
                if (_commNetworkProfile is WirelessCommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.WMinCycleTimeOut = value;
                }
                OnPropertyChanged(nameof(WMinCycleTimeOut));
                OnPropChanged?.Invoke();
            }
        }

        /// <summary>
        /// Gets or sets the bitrate.
        /// </summary>
        /// <value>The bitrate.</value>
        public Bitrate Bitrate
        {
            // This is wired-only: a wireless profile reads the default value of the enum and
            // ignores writes.
            get
            {
                return CommNetworkProfile is CommNetworkProfile_t tmp ? tmp.TransportLayers.PhysicalLayer.Bitrate : default(Bitrate);
            }
            set
            {
                if (CommNetworkProfile is CommNetworkProfile_t profile)
                {
                    profile.TransportLayers.PhysicalLayer.Bitrate = value;
                }
                OnPropertyChanged("Bitrate");
            }
        }

        /// <summary>
        /// The setter stores the mode and encodes its code into bits 1–3 of MSequenceCapability:
        /// the 0x0E mask clears those bits, then the code shifted left by one fills them. Example:
        /// a capability of 0x01 with code 2 gives (0x01 &amp; 0xF1) | 0x04 = 0x05. On a wireless
        /// profile only the cached mode is updated.
        /// </summary>
        public int OperateTypeIndex
        {
            get
            {
                return (int)_operateType;
            }
            set
            {
                if (value != (int)_operateType)
                {
                    _operateType = (OperateModeType)value;
                    if (CommNetworkProfile is CommNetworkProfile_t profile)
                    {
                        var operatetypecode = Utility.GetOperateTypeCode(_operateType);
                        byte mask = (0x0E);
                        profile.TransportLayers.PhysicalLayer.MSequenceCapability &= (byte)~mask;
                        profile.TransportLayers.PhysicalLayer.MSequenceCapability |= (byte)((operatetypecode) << 1);
                    }
                    // The operate mode, its index and the capability byte all change together, so
                    // all three notifications are raised.
                    OnPropertyChanged(nameof(OperateType));
                    OnPropertyChanged(nameof(OperateTypeIndex));
                    OnPropertyChanged(nameof(MsequenceCapability));
                }
            }
        }

        /// <summary>
        /// This uses the same encoding as OperateTypeIndex but takes the enum directly, and both
        /// setters skip a value that is unchanged.
        /// </summary>
        public OperateModeType OperateType
        {
            get
            {
                return _operateType;
            }
            set
            {
                if (_operateType != value)
                {
                    _operateType = value;
                    if (CommNetworkProfile is CommNetworkProfile_t profile)
                    {
                        var operatetypecode = Utility.GetOperateTypeCode(_operateType);
                        byte mask = (0x0E);
                        profile.TransportLayers.PhysicalLayer.MSequenceCapability &= (byte)~mask;
                        profile.TransportLayers.PhysicalLayer.MSequenceCapability |= (byte)((operatetypecode) << 1);
                    }
                    OnPropertyChanged(nameof(OperateType));
                    OnPropertyChanged(nameof(OperateTypeIndex));
                    OnPropertyChanged(nameof(MsequenceCapability));
                }
            }
        }

        /// <summary>
        /// The getter decodes bits 4–5 of MSequenceCapability, so it follows the loaded profile,
        /// unlike PreoperateType. Example: writing 2 to a capability of 0x05 gives (0x05 &amp;
        /// 0xCF) | 0x20 = 0x25, and reading gives (0x25 &gt;&gt; 4) &amp; 0x03 = 2. On a wireless
        /// profile it reads 0, and a write changes nothing, not even the cached mode.
        /// </summary>
        public int PreoperateTypeIndex
        {
            get
            {
                return _commNetworkProfile is CommNetworkProfile_t tmp ? (byte)((tmp.TransportLayers.PhysicalLayer.MSequenceCapability >> 4) & 0x03) : default(int);
            }
            set
            {
                if (_commNetworkProfile is CommNetworkProfile_t profile)
                {
                    _preoperateModeType = (PreoperateModeType)value;
                    // Only the low two bits of the value are kept, so an index of 4 is written as
                    // 0 instead of spilling into other bits.
                    var pre = (byte)((value & 0x03) << 4);

                    byte mask = 0x30;
                    profile.TransportLayers.PhysicalLayer.MSequenceCapability &= (byte)~mask;
                    profile.TransportLayers.PhysicalLayer.MSequenceCapability |= pre;

                    // This setter does not raise a notification for PreoperateTypeIndex itself;
                    // the PreoperateType setter does.
                    OnPropertyChanged(nameof(PreoperateType));
                    OnPropertyChanged(nameof(MsequenceCapability));
                }
            }
        }

        /// <summary>
        /// The setter updates the cached mode first, then writes the bits through
        /// PreoperateTypeIndex. On a wireless profile only the cached mode changes, so it can then
        /// disagree with PreoperateTypeIndex.
        /// </summary>
        public PreoperateModeType PreoperateType
        {
            get
            {
                return _preoperateModeType;
            }
            set
            {
                _preoperateModeType = value;
                PreoperateTypeIndex = (int)value;
                OnPropertyChanged(nameof(PreoperateType));
                OnPropertyChanged(nameof(PreoperateTypeIndex));
                OnPropertyChanged(nameof(MsequenceCapability));
            }
        }

        /// <summary>
        /// This is a read-only view of the whole wired capability byte. A wireless profile reports
        /// 1, with only bit 0 set, which is consistent with IsduSupported reading true.
        /// </summary>
        public byte MsequenceCapability
        {
            get
            {
                return CommNetworkProfile is CommNetworkProfile_t tmp ? tmp.TransportLayers.PhysicalLayer.MSequenceCapability : (byte)1;
            }
        }

        /// <summary>
        /// Swapping the profile recomputes the network kind and re-raises nearly every bound
        /// property, because they read through the profile. A null value is ignored, and no
        /// notifications are raised for it.
        /// </summary>
        public CommNetworkProfileBase_t CommNetworkProfile
        {
            get { return _commNetworkProfile; }
            set
            {
                if (value != null)
                {
                    _commNetworkProfile = value;

                    if (value is CommNetworkProfile_t)
                    {
                        _isWiredNetwork = true;
                        // CommNetworkType is derived from the profile just stored, so this
                        // assignment finds the same type and neither rebuilds the profile nor
                        // clears Connections.
                        CommNetworkType = NetworkType.Wired;
                    }
                    else if (value is WirelessCommNetworkProfile_t Wirelessvalue)
                    {
                        _isWiredNetwork = false;

                        // As in the wired branch, the derived type already matches this value, so
                        // the profile is kept.
                        CommNetworkType = Wirelessvalue.TransportLayers.PhysicalLayer.IsBridge 
                            ? NetworkType.WirelessBridge 
                            : NetworkType.Wireless;
                    }

                    OnPropertyChanged("Bitrate");
                    OnPropertyChanged("MinCycleTime");
                    OnPropertyChanged("SioSupported");
                    OnPropertyChanged("IsduSupported");
                    OnPropertyChanged("ProcessDataInLength");
                    OnPropertyChanged("ProcessDataOutLength");
                    OnPropertyChanged(nameof(IsWired));
                    OnPropertyChanged(nameof(IsWireless));
                    OnPropertyChanged(nameof(WiredVisibility));
                    OnPropertyChanged(nameof(WirelessVisibility));
                    OnPropertyChanged(nameof(MinCycleTimeVisibility));
                    OnPropertyChanged(nameof(V113WirelessMinCycleTimeVisibility));
                    OnPropertyChanged(nameof(IsABridge));
                    OnPropertyChanged(nameof(OperateTypeIndex));
                    OnPropertyChanged(nameof(PreoperateTypeIndex));
                    OnPropertyChanged(nameof(MsequenceCapability));
                    OnPropertyChanged(nameof(DoubleSlot));
                    OnPropertyChanged(nameof(HasInternalAntenna));
                    OnPropertyChanged(nameof(MaxTxPower));
                    OnPropertyChanged(nameof(IOLinkWirelessRevision));
                    OnPropertyChanged(nameof(IsLowPowerDevice));
                    OnPropertyChanged(nameof(CommNetworkTypeSelectedIndex));
                    OnPropertyChanged(nameof(WMinCycleTimeIn));
                    OnPropertyChanged(nameof(WMinCycleTimeOut));
                }

            }
        }
        #endregion Public Properties

        #region Public Events

        /// <summary>
        /// Only the setters of MinCycleTime, WMinCycleTimeIn, WMinCycleTimeOut, MaxTxPower and
        /// IOLinkWirelessRevision raise this event, each after its property notification.
        /// Subscribers are left out of serialization because the backing field is marked
        /// NonSerialized.
        /// </summary>
        [field: NonSerialized]
        public event Action OnPropChanged;
        #endregion Public Events
    }
}
