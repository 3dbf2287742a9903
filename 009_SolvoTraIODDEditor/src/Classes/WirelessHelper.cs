/*
 * Builds the fixed set of wireless parameter variables for an IODD. Each static factory builds the
 * datatype for each field, wraps it in a record item with a subindex and bit offset, and collects
 * the items into a record datatype; the device mode is the exception and uses a single 8-bit
 * enumeration. Each factory then returns a Variable_t with a fixed Id and an index between 0x5000
 * and 0x5007. The methods share no state and need no call order. Every call constructs all its
 * objects anew, so a caller can edit one returned variable without affecting another. All
 * variables get the same (true, false) access pair except the cycle time variable, which gets
 * (true, true).
 */
using System;
using System.Linq;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Helper class for wireless parameters
    /// </summary>
    public static class WirelessHelper
    {

        /// <summary>
        /// Creates a device mode variable
        /// </summary>
        /// <returns>A new mode variable</returns>
        public static Variable_t CreateDeviceModeParameter()
        {
            // enum datatype representing the device's states
            UInteger_t deviceModeDatatype = new UInteger_t()
            {
                BitLength = 8
            };

            // Only the codes 0 through 5 receive names. The datatype declares no value range, so
            // the remaining 8-bit values 6 to 255 carry no text.
            deviceModeDatatype.SingleValues.Add(new SingleValue_t("0", new TextRef_t("INACTIVE")));     // INACTIVE
            deviceModeDatatype.SingleValues.Add(new SingleValue_t("1", new TextRef_t("STARTUP")));      // STARTUP
            deviceModeDatatype.SingleValues.Add(new SingleValue_t("2", new TextRef_t("IDENT_STARTUP"))); // IDENT_STARTUP
            deviceModeDatatype.SingleValues.Add(new SingleValue_t("3", new TextRef_t("IDENT_CHANGE"))); // IDENT_CHANGE
            deviceModeDatatype.SingleValues.Add(new SingleValue_t("4", new TextRef_t("PREOPERATE")));     // PREOPERATE
            deviceModeDatatype.SingleValues.Add(new SingleValue_t("5", new TextRef_t("OPERATE")));        // OPERATE


            // V_WDeviceMode
            return new Variable_t()
            {
                Id = "V_WDeviceMode",
                Name = new TextRef_t("Wireless Device Mode"),
                Description = new TextRef_t("The parameters stores the W-Device mode."),
                AccessRights = new AccessRights_t(true, false), // ro
                Index = 0x5000,
                Dynamic = false,
                ModifiesOtherVariables = false,
                Datatype = deviceModeDatatype
            };

        }

        /// <summary>
        /// Creates a device system management variable
        /// </summary>
        /// <returns>A new system management variable</returns>
        public static Variable_t CreateSystemManagementParameter()
        {
            // DUniqueId complex item
            RecordItem_t uniqueIdItem = new RecordItem_t()
            {
                Name = new TextRef_t("UniqueId"),
                Subindex = 0x01,
                BitOffset = 0,
                Description = new TextRef_t("The unique id of the wireless Device."),
                SimpleDatatype = new OctetString_t(9)
            };


            // The 72-bit length equals the single 9-octet UniqueId item (9 × 8 = 72), so the
            // record has no bits beyond its one field. Changing the octet count of that item means
            // changing this length too.
            Record_t systemManagementDatatype = new Record_t(0x08)
            {
                BitLength = 72,
                SubindexAccessSupported = true
            };

            // The record ends up with exactly one item, at subindex 1 and bit offset 0.
            systemManagementDatatype.RecordItems.Add(uniqueIdItem);

            // V_WirelessSystemMgmt
            return new Variable_t()
            {
                Id = "V_WirelessSystemMgmt",
                Name = new TextRef_t("Wireless System Management"),
                Description = new TextRef_t("Stores the wireless system management information."),
                AccessRights = new AccessRights_t(true, false),
                Index = 0x5001,
                Dynamic = false,
                ModifiesOtherVariables = false,
                Datatype = systemManagementDatatype
            };

        }

        /// <summary>
        /// Creates a device system configuration variable
        /// </summary>
        /// <returns>A new device system configuration variable</returns>
        public static Variable_t CreateSystemConfigurationParameter()
        {
            // DTimeBase complex item
            UInteger_t timeBaseDatatype = new UInteger_t()
            {
                BitLength = 8
            };
            // Time base codes start at 1. Code 0 has no entry and no value range is declared, so
            // only the codes 1 to 4 are named.
            timeBaseDatatype.SingleValues.Add(new SingleValue_t("1", new TextRef_t("1.664 ms")));
            timeBaseDatatype.SingleValues.Add(new SingleValue_t("2", new TextRef_t("5 ms")));
            timeBaseDatatype.SingleValues.Add(new SingleValue_t("3", new TextRef_t("1 s")));
            timeBaseDatatype.SingleValues.Add(new SingleValue_t("4", new TextRef_t("1 minute")));

            // Subindex 1 at bit offset 0 is the first of four 8-bit fields. The offsets step by 8
            // (0, 8, 16, 24), so the fields fill the 32-bit record built below without gap or
            // overlap.
            RecordItem_t timeBaseItem = new RecordItem_t()
            {
                Name = new TextRef_t("IMA Time (Time Base)"),
                Subindex = 0x01,
                BitOffset = 0,
                Description = new TextRef_t("The I am alive time's time base encoding."),
                SimpleDatatype = timeBaseDatatype
            };

            // DTimeMultiplier complex item
            UInteger_t multiplierDatatype = new UInteger_t()
            {
                BitLength = 8
            };
            // The range excludes 0, so the multiplier accepts 1 to 255 instead of the full 0 to
            // 255 of an 8-bit unsigned value.
            multiplierDatatype.ValueRanges.Add(new ValueRange_t("1", "255"));

            // Offset 8 places the multiplier directly after the 8-bit time base field.
            RecordItem_t multiplierItem = new RecordItem_t()
            {
                Name = new TextRef_t("IMA Time (Multiplier)"),
                Subindex = 0x02,
                BitOffset = 8,
                Description = new TextRef_t("The I am alive time's multiplier."),
                SimpleDatatype = multiplierDatatype
            };

            // DMaxRetry complex item
            RecordItem_t maxRetryItem = new RecordItem_t()
            {
                Name = new TextRef_t("Max Retry"),
                Subindex = 0x03,
                BitOffset = 16,
                Description = new TextRef_t("The maximal number of retries."),
                SimpleDatatype = new UInteger_t()
                {
                    BitLength = 8
                }
            };
            (maxRetryItem.SimpleDatatype as UInteger_t).ValueRanges.Add(new ValueRange_t("2", "31"));

            // DTxPower complex item
            UInteger_t txPowerDatatype = new UInteger_t()
            {
                BitLength = 8
            };
            // The loop runs while i is below 32, adding 31 entries. For example, i = 7 adds the
            // value "7" with the text "Level 7". Value 0 and values 32 to 255 get no name, and no
            // range is declared for them.
            for (int i = 1; i < 32; i++)
            {
                txPowerDatatype.SingleValues.Add(new SingleValue_t(i.ToString(), new TextRef_t($"Level {i}"))); // from 1 - 31
            }

            // TX power is the fourth 8-bit field, occupying bits 24 to 31 of the record.
            RecordItem_t txPowerItem = new RecordItem_t()
            {
                Name = new TextRef_t("TX Power"),
                Subindex = 0x04,
                BitOffset = 24,
                Description = new TextRef_t("The currently used transmission power."),
                SimpleDatatype = txPowerDatatype
            };

            // 32 bits are four 8-bit fields. The same 0x08 constructor argument is passed to every
            // record built in this file.
            Record_t systemCfgDatatype = new Record_t(0x08)
            {
                BitLength = 32,
                SubindexAccessSupported = true
            };

            // Items are added in subindex order 1 to 4, which also matches their rising bit
            // offsets.
            systemCfgDatatype.RecordItems.Add(timeBaseItem);
            systemCfgDatatype.RecordItems.Add(multiplierItem);
            systemCfgDatatype.RecordItems.Add(maxRetryItem);
            systemCfgDatatype.RecordItems.Add(txPowerItem);

            // V_WirelessSystemCfg
            return new Variable_t()
            {
                Id = "V_WirelessSystemCfg",
                Name = new TextRef_t("Wireless System Configuration"),
                Description = new TextRef_t("Stores the wireless system configuration."),
                AccessRights = new AccessRights_t(true, false),
                Index = 0x5002,
                Dynamic = false,
                ModifiesOtherVariables = false,
                Datatype = systemCfgDatatype
            };

        }

        /// <summary>
        /// Creates a radio info variable
        /// </summary>
        /// <returns>A new radio info variable</returns>
        public static Variable_t CreateRadioInfoParameter()
        {
            // DRadioVendorId complex item
            RecordItem_t radioVendorIdItem = new RecordItem_t()
            {
                Name = new TextRef_t("Radio Vendor Id"),
                Subindex = 0x01,
                BitOffset = 0,
                Description = new TextRef_t("The vendor id of the radio module."),
                SimpleDatatype = new OctetString_t(2)
            };

            // DRadioModuleId complex item
            RecordItem_t radioModuleItem = new RecordItem_t()
            {
                Name = new TextRef_t("Radio Module Id"),
                Subindex = 0x02,
                BitOffset = 16,
                Description = new TextRef_t("The id of the radio module."),
                SimpleDatatype = new OctetString_t(2)
            };

            // DRadioHardwareRevision complex item
            RecordItem_t radioHwRevItem = new RecordItem_t()
            {
                Name = new TextRef_t("Radio Hardware Revision"),
                Subindex = 0x03,
                BitOffset = 32,
                Description = new TextRef_t("The hardware revision id of the radio module."),
                SimpleDatatype = new OctetString_t(4)
            };

            // DRadioSoftwareRevision complex item
            RecordItem_t radioSwRevItem = new RecordItem_t()
            {
                Name = new TextRef_t("Radio Software Revision"),
                Subindex = 0x04,
                BitOffset = 64,
                Description = new TextRef_t("The software revision id of the radio module."),
                SimpleDatatype = new OctetString_t(4)
            };

            // The 96-bit length is the sum of the octet strings: 2 + 2 + 4 + 4 = 12 octets = 96
            // bits. The offsets 0, 16, 32 and 64 place each string directly after the previous
            // one.
            Record_t radioInfoDatatype = new Record_t(0x08)
            {
                BitLength = 96,
                SubindexAccessSupported = true
            };

            // Added in subindex order, so the item list runs vendor id, module id, hardware
            // revision and then software revision.
            radioInfoDatatype.RecordItems.Add(radioVendorIdItem);
            radioInfoDatatype.RecordItems.Add(radioModuleItem);
            radioInfoDatatype.RecordItems.Add(radioHwRevItem);
            radioInfoDatatype.RecordItems.Add(radioSwRevItem);

            // V_WRadioInfo
            return new Variable_t()
            {
                Id = "V_WRadioInfo",
                Name = new TextRef_t("Wireless Radio Info"),
                Description = new TextRef_t("The information related to the radio hardware and software installed on the Device."),
                AccessRights = new AccessRights_t(true, false),
                Index = 0x5005,
                Dynamic = false,
                ModifiesOtherVariables = false,
                Datatype = radioInfoDatatype
            };

        }

        /// <summary>
        /// Creates a link quality info variable
        /// </summary>
        /// <returns>A new link quality variable</returns>
        public static Variable_t CreateLinkQuality()
        {
            // DLQI complex item
            UInteger_t lqiDatatype = new UInteger_t()
            {
                BitLength = 8
            };
            // LQI is limited to 0 through 100 within its 8-bit unsigned type, so the values 101 to
            // 255 fall outside the declared range.
            lqiDatatype.ValueRanges.Add(new ValueRange_t("0", "100"));

            // LQI is the first byte of the 16-bit record, and RSSI follows at offset 8.
            RecordItem_t lqiItem = new RecordItem_t()
            {
                Name = new TextRef_t("LQI"),
                Subindex = 0x01,
                BitOffset = 0,
                Description = new TextRef_t("The link quality indication."),
                SimpleDatatype = lqiDatatype
            };

            // DRSSI complex item
            Integer_t rssiDatatype = new Integer_t()
            {
                BitLength = 8
            };
            // RSSI uses a signed Integer_t instead of UInteger_t so that the negative lower bound
            // is representable. The range -128 to 20 lies within the -128 to 127 span of a signed
            // 8-bit value.
            rssiDatatype.ValueRanges.Add(new ValueRange_t("-128", "20"));  // [-128 dBm .. 20 dBm]
            // 127 is the signed 8-bit maximum and lies outside the -128 to 20 range, so it is
            // declared as a separate single value rather than being part of the range.
            rssiDatatype.SingleValues.Add(new SingleValue_t("127", new TextRef_t("INVALID"))); // according to the documentation, a value of 127 indicates an invalid strength

            RecordItem_t rssiItem = new RecordItem_t()
            {
                Name = new TextRef_t("RSSI"),
                Subindex = 0x02,
                BitOffset = 8,
                Description = new TextRef_t("The received signal strength indication."),
                SimpleDatatype = rssiDatatype
            };

            // 16 bits hold exactly the 8-bit LQI at offset 0 and the 8-bit RSSI at offset 8.
            Record_t qualityDatatype = new Record_t(0x08)
            {
                BitLength = 16,
                SubindexAccessSupported = true
            };

            // Added in subindex order: LQI first, then RSSI.
            qualityDatatype.RecordItems.Add(lqiItem);
            qualityDatatype.RecordItems.Add(rssiItem);

            // Unlike the other factories, this one does not set Dynamic and
            // ModifiesOtherVariables, so they keep whatever defaults Variable_t gives them. Index
            // 0x5003 sits between system configuration (0x5002) and bridge info (0x5004).
            return new Variable_t()
            {
                Id = "V_WirelessQuality",
                Index = 0x5003,
                Name = new TextRef_t("Wireless Quality"),
                Description = new TextRef_t("Statistical data about the reliability of the radio transmission for this wireless Device."),
                AccessRights = new AccessRights_t(true, false),
                Datatype = qualityDatatype
            };
        }

        /// <summary>
        /// Builds the bridge info variable at index 0x5004 from five fields: four octet strings of
        /// 3, 2, 2 and 4 octets, followed by an 8-bit connection status. None of the record items
        /// built here is given a description text.
        /// </summary>
        public static Variable_t CreateBridgeInfoParameter()
        {
            // DBridgeDevId complex item
            RecordItem_t bridgeDevIdItem = new RecordItem_t()
            {
                Name = new TextRef_t("Bridge Device Id"),
                Subindex = 0x01,
                BitOffset = 0,
                SimpleDatatype = new OctetString_t(3)
            };

            // DBridgeVendorId complex item
            RecordItem_t bridgeVendorIdItem = new RecordItem_t()
            {
                Name = new TextRef_t("Bridge Vendor Id"),
                Subindex = 0x02,
                BitOffset = 24,
                SimpleDatatype = new OctetString_t(2)
            };

            // DFunctionId
            RecordItem_t functionIdItem = new RecordItem_t()
            {
                Name = new TextRef_t("Function Id"),
                Subindex = 0x03,
                BitOffset = 40,
                SimpleDatatype = new OctetString_t(2)
            };

            // DBridgeDevDistId complex item
            RecordItem_t bridgeDevDistIdItem = new RecordItem_t()
            {
                Name = new TextRef_t("Bridge-Device Distinguishing Id"),
                Subindex = 0x04,
                BitOffset = 56,
                SimpleDatatype = new OctetString_t(4)
            };

            // DConnectionStatus complex item
            UInteger_t connectionStatusDatatype = new UInteger_t()
            {
                BitLength = 8
            };
            // Connection status names only the codes 0, 1 and 2. With no value range declared, the
            // other 8-bit values have no text.
            connectionStatusDatatype.SingleValues.Add(new SingleValue_t("0", new TextRef_t("No device connected")));
            connectionStatusDatatype.SingleValues.Add(new SingleValue_t("1", new TextRef_t("Device connected")));
            connectionStatusDatatype.SingleValues.Add(new SingleValue_t("2", new TextRef_t("Device connected but not communication could be established")));

            // Offset 88 follows the octet strings: 3 octets end at bit 24, 2 at bit 40, 2 at bit
            // 56 and 4 at bit 88. That leaves the final 8 bits for this status byte.
            RecordItem_t connectionStatusItem = new RecordItem_t()
            {
                Name = new TextRef_t("Connection Status"),
                Subindex = 0x05,
                BitOffset = 88,
                SimpleDatatype = connectionStatusDatatype
            };

            // 96 bits = 24 + 16 + 16 + 32 + 8, which covers the five fields exactly with no gap.
            Record_t wirelessBridgeDatatype = new Record_t(0x08)
            {
                BitLength = 96,
                SubindexAccessSupported = true
            };

            // Items are added in subindex order 1 to 5, matching their rising bit offsets.
            wirelessBridgeDatatype.RecordItems.Add(bridgeDevIdItem);
            wirelessBridgeDatatype.RecordItems.Add(bridgeVendorIdItem);
            wirelessBridgeDatatype.RecordItems.Add(functionIdItem);
            wirelessBridgeDatatype.RecordItems.Add(bridgeDevDistIdItem);
            wirelessBridgeDatatype.RecordItems.Add(connectionStatusItem);

            return new Variable_t()
            {
                Id = "V_WBridgeInfo",
                Name = new TextRef_t("Wireless Bridge Info"),
                Description = new TextRef_t("The parameters used in a wireless Bridge configuration."),
                AccessRights = new AccessRights_t(true, false),
                Index = 0x5004,
                Dynamic = false,
                ModifiesOtherVariables = false,
                Datatype = wirelessBridgeDatatype
            };

        }

        /// <summary>
        /// Creates a wireless cycle time variable
        /// </summary>
        /// <returns>A new wireless cycle time variable</returns>
        public static Variable_t CreateWirelessCycleTimeParameter()
        {
            // The two minimum cycle time items pass the (true, false) restriction pair, while the
            // two master cycle time items pass (true, true). Within this (true, true) variable,
            // the minimum fields are therefore restricted differently from the master fields. All
            // four are plain 8-bit unsigned values without ranges or named values.
            RecordItem_t tMinOutItem = new RecordItem_t()
            {
                Name = new TextRef_t("Wireless Minimum CycleTime Out"),
                Subindex = 0x01,
                BitOffset = 0,
                AccessRightRestriction = new AccessRightsRestriction_t(true, false),
                SimpleDatatype = new UInteger_t()
                {
                    BitLength = 8
                }
            };


            RecordItem_t tMinInItem = new RecordItem_t()
            {
                Name = new TextRef_t("Wireless Minimum CycleTime In"),
                Subindex = 0x02,
                BitOffset = 8,
                AccessRightRestriction = new AccessRightsRestriction_t(true, false),
                SimpleDatatype = new UInteger_t()
                {
                    BitLength = 8
                }
            };

            // The master cycle time items pass (true, true), the same pair the variable itself
            // uses for its access rights.
            RecordItem_t mCycTimeOutItem = new RecordItem_t()
            {
                Name = new TextRef_t("Wireless Master CycleTime Out"),
                Subindex = 0x03,
                BitOffset = 16,
                AccessRightRestriction = new AccessRightsRestriction_t(true, true),
                SimpleDatatype = new UInteger_t()
                {
                    BitLength = 8
                }
            };

            RecordItem_t mCycTimeInItem = new RecordItem_t()
            {
                Name = new TextRef_t("Wireless Master CycleTime In"),
                Subindex = 0x04,
                BitOffset = 24,
                AccessRightRestriction = new AccessRightsRestriction_t(true, true),
                SimpleDatatype = new UInteger_t()
                {
                    BitLength = 8
                }
            };


            // As in the system configuration record, four 8-bit fields at offsets 0, 8, 16 and 24
            // give 32 bits. The local name repeats systemCfgDatatype, but this record belongs only
            // to the cycle time variable returned below.
            Record_t systemCfgDatatype = new Record_t(0x08)
            {
                BitLength = 32,
                SubindexAccessSupported = true
            };

            // Added in subindex order 1 to 4: the two minimum times, then the two master times.
            systemCfgDatatype.RecordItems.Add(tMinOutItem);
            systemCfgDatatype.RecordItems.Add(tMinInItem);
            systemCfgDatatype.RecordItems.Add(mCycTimeOutItem);
            systemCfgDatatype.RecordItems.Add(mCycTimeInItem);

            // V_WCycleTime
            return new Variable_t()
            {
                Id = "V_WCycleTime",
                Name = new TextRef_t("Wireless CycleTime"),
                Description = new TextRef_t("The parameters stores the W-Device cycletime."),
                AccessRights = new AccessRights_t(true, true), // rw
                Index = 0x5007,
                Dynamic = false,
                ModifiesOtherVariables = false,
                Datatype = systemCfgDatatype
            };

        }
    }
}
