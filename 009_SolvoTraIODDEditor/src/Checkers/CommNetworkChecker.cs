/*
 * Validates the communication part of an IODD device description and returns every finding as a
 * list of Issue_t records, each with an id, a module path and a message. Validate is the entry
 * point: it picks the wired, wireless or wireless bridge profile check from the runtime type of
 * the profile and the bridge flag. Each profile check tests cycle times and M-sequence rules, then
 * calls ValidateConnections. That method cross-checks product ids against the device variants and
 * runs the wired or wireless check on each connection; the wired check sends each wire to one of
 * the ValidateWire methods. Each method builds and returns its own list, and callers merge the
 * results with AddRange, so nothing is thrown for an ordinary rule violation. The only shared
 * state is the static CheckerSettings, whose stored regular expressions are read during connection
 * and wireless revision checks.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IOLink.IODD.Helper.Utility;
using SolvoTra.Common.Utility.Extensions;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// A static class whose methods keep no state between calls apart from the CheckerSettings
    /// field. Each call returns a new list, so results from separate profiles never mix unless the
    /// caller merges them.
    /// </summary>
    public static class CommNetworkChecker
    {
        /// <summary>
        /// Shared by every call in the process. The connection symbol and wireless revision checks
        /// look up their patterns here by PropertyId, so replacing or editing this object changes
        /// the patterns used by all later validations.
        /// </summary>
        public static CheckerSettings CheckerSettings = new CheckerSettings();
        #region Methods


        /// <summary>
        /// 5.6 IODD-16: Check summary of wire definitions, added new checks
        /// </summary>
        public static List<Issue_t> ValidateWire1(Connection_t connection, Wire_t wire, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Checks wire 1 against rules that depend on the connector type. Connection types with
            // no case here, such as any type outside the six listed, add no issue and return an
            // empty list.
            switch (connection.ConnectionType)
            {
                // The M5, M8 and both M12 connectors give wire 1 a fixed meaning. The function
                // must be L+ and the color brown. Each rule is tested on its own, so one wire can
                // produce up to three issues.
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:
                case ConnectionTypes.M12_5ConnectionT:

                    if (wire.Function != WireFunction.Power_supply_positive)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_015, Module = path, Message = string.Format("The wire's function must be L+.") });
                    }

                    if (wire.Color != WireColor.BN)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_016, Module = path, Message = string.Format("The wire's color must be brown (BN).") });
                    }

                    // This tests the Name object, not its text. A Name element with an empty value
                    // still counts as present and raises COM_017.
                    if (wire.Name != null)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_017, Module = path, Message = string.Format("Name is not allowed for the wire.") });
                    }
                    break;

                case ConnectionTypes.CableConnectionT:
                case ConnectionTypes.OtherConnectionT:
                    // Cable and other connections have no fixed pin layout, so the wire must carry
                    // its own name instead. Both a missing Name object and an empty Value raise
                    // COM_014. The same test closes every ValidateWire method.
                    if (wire.Name == null || string.IsNullOrEmpty(wire.Name.Value) == true)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_014, Module = path, Message = string.Format("The name must be specified.") });
                    }
                    break;
            }

            return issueList;
        }
        public static List<Issue_t> ValidateWire2(Connection_t connection, Wire_t wire, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Wire 2 is optional on the 4-pin connectors. Its function may only be NC or Other,
            // and its color must be white whatever the function is.
            switch (connection.ConnectionType)
            {
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:

                    if (wire.Function != WireFunction.NC && wire.Function != WireFunction.Other)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_018, Module = path, Message = string.Format("The wire's function must be NC (Not Connected) or Other.") });
                    }

                    if (wire.Color != WireColor.WH)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_019, Module = path, Message = string.Format("The wire's color must be white (WH).") });
                    }
                    break;

                // On the 5-pin M12 connector, P24 is also accepted as a function for wire 2. The
                // white color rule is enforced only when the function is Other, so an NC or P24
                // wire of any color passes.
                case ConnectionTypes.M12_5ConnectionT:
                    if (wire.Function != WireFunction.NC && wire.Function != WireFunction.P24 && wire.Function != WireFunction.Other)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_025, Module = path, Message = string.Format("The wire's function must be NC (Not Connected) or Other or P24.") });
                    }

                    if (wire.Color != WireColor.WH && wire.Function == WireFunction.Other)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_026, Module = path, Message = string.Format("The wire's color must be white (WH) if the function is I/Q.") });
                    }
                    break;

                case ConnectionTypes.CableConnectionT:
                case ConnectionTypes.OtherConnectionT:
                    if (wire.Name == null || string.IsNullOrEmpty(wire.Name.Value) == true)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_014, Module = path, Message = string.Format("The name must be specified.") });
                    }
                    break;
            }

            return issueList;
        }
        public static List<Issue_t> ValidateWire3(Connection_t connection, Wire_t wire, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Mirrors ValidateWire1 for the negative supply. The function must be L- and the color
            // blue, and a name is forbidden, using the same COM_017 id as wire 1.
            switch (connection.ConnectionType)
            {
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:
                case ConnectionTypes.M12_5ConnectionT:
                    if (wire.Function != WireFunction.Power_supply_negative)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_020, Module = path, Message = string.Format("The wire's function must be L-.") });
                    }

                    if (wire.Color != WireColor.BU)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_021, Module = path, Message = string.Format("The wire's color must be blue (BU).") });
                    }

                    if (wire.Name != null)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_017, Module = path, Message = string.Format("Name is not allowed for the wire.") });
                    }
                    break;

                case ConnectionTypes.CableConnectionT:
                case ConnectionTypes.OtherConnectionT:
                    if (wire.Name == null || string.IsNullOrEmpty(wire.Name.Value) == true)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_014, Module = path, Message = string.Format("The name must be specified.") });
                    }
                    break;
            }

            return issueList;
        }
        public static List<Issue_t> ValidateWire4(Connection_t connection, Wire_t wire, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Wire 4 must be the C/Q line and black on every M-series connector. Cable and other
            // connections only need a name.
            switch (connection.ConnectionType)
            {
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:
                case ConnectionTypes.M12_5ConnectionT:
                    if (wire.Function != WireFunction.CQ)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_022, Module = path, Message = string.Format("The wire's function must be C/Q.") });
                    }

                    if (wire.Color != WireColor.BK)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_023, Module = path, Message = string.Format("The wire's color must be black (BK).") });
                    }

                    if (wire.Name != null)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_017, Module = path, Message = string.Format("Name is not allowed for the wire.") });
                    }
                    break;

                case ConnectionTypes.CableConnectionT:
                case ConnectionTypes.OtherConnectionT:
                    if (wire.Name == null || string.IsNullOrEmpty(wire.Name.Value) == true)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_014, Module = path, Message = string.Format("The name must be specified.") });
                    }
                    break;
            }

            return issueList;
        }
        public static List<Issue_t> ValidateWire5(Connection_t connection, Wire_t wire, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Wire 5 exists only on the 5-pin M12 connector. On M5, M8 and 4-pin M12 its presence
            // alone raises COM_027, and no other check runs.
            switch (connection.ConnectionType)
            {
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:
                    issueList.Add(new Issue_t() { Id = IssueId.COM_027, Module = path, Message = string.Format("The wire is not allowed for the connection type: '{0}'.", connection.ConnectionType.ToString()) });
                    break;

                case ConnectionTypes.M12_5ConnectionT:

                    // Only NC or N24 is accepted here. The color is not checked for wire 5.
                    if (wire.Function != WireFunction.NC && wire.Function != WireFunction.N24)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_024, Module = path, Message = string.Format("The wire's function must be NC (Not Connected) or N24.") });
                    }
                    break;

                case ConnectionTypes.CableConnectionT:
                case ConnectionTypes.OtherConnectionT:
                    if (wire.Name == null || string.IsNullOrEmpty(wire.Name.Value) == true)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_014, Module = path, Message = string.Format("The name must be specified.") });
                    }
                    break;
            }

            return issueList;
        }
        public static List<Issue_t> ValidateWireAny(Connection_t connection, Wire_t wire, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Used for wires 6 to 9, which no M-series connector has. Any of these wires on an M5,
            // M8 or M12 connection raises COM_027, while cable and other connections only require
            // a name.
            switch (connection.ConnectionType)
            {
                case ConnectionTypes.M5ConnectionT:
                case ConnectionTypes.M8ConnectionT:
                case ConnectionTypes.M12_4ConnectionT:
                case ConnectionTypes.M12_5ConnectionT:
                    issueList.Add(new Issue_t() { Id = IssueId.COM_027, Module = path, Message = string.Format("The wire is not allowed for the connection type: '{0}'.", connection.ConnectionType.ToString()) });
                    break;

                case ConnectionTypes.CableConnectionT:
                case ConnectionTypes.OtherConnectionT:
                    if (wire.Name == null || string.IsNullOrEmpty(wire.Name.Value) == true)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_014, Module = path, Message = string.Format("The name must be specified.") });
                    }
                    break;
            }

            return issueList;
        }

        #region Connections

        /// <summary>
        /// Runs every check for one wired connection. It covers product references, the connection
        /// symbol pattern and the description, then for cable and other connections the wire set as
        /// a whole, and finally each wire on its own.
        /// </summary>
        internal static List<Issue_t> ValidateConnection(Connection_t connection, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();
            // Issues about this connection are filed under a sub-path built from its product ids.
            // For example, refs "A" and "B" give path combined with "A, B".
            string actPath = Utility.Combine(path, string.Join(", ", connection.ProductRefs));

            if (connection.ProductRefs.Count == 0)
            {
                // With no product refs the joined sub-path would carry no id, so this issue is
                // filed under the parent path instead.
                issueList.Add(new Issue_t() { Id = IssueId.COM_002, Module = path, Message = "There is a connection without any referenced product id." });
            }

            // Groups identical ids and reports each duplicated id once. For example, refs A, A, A,
            // B produce one COM_003 for A and nothing for B.
            foreach (string productId in connection.ProductRefs.Select(o => o).GroupBy(x => x).Where(x => x.Count() > 1).Select(x => x.Key))
            {
                issueList.Add(new Issue_t() { Id = IssueId.COM_003, Module = actPath, Message = string.Format("The product id: '{0}' occurs multiple time in the defined connection.", productId) });
            }

            if (!string.IsNullOrEmpty(connection.ConnectionSymbol))
            {
                // The pattern comes from CheckerSettings. If the setting cannot be found, or its
                // pattern does not compile, the exception is caught and no symbol issue is added.
                // Regex.IsMatch succeeds on a match anywhere in the symbol unless the pattern is
                // anchored.
                try
                {
                    RegularExpressionProperty_t regex = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.ConnectionSymbolRegularExpressionPattern));

                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex.RegularExpression);

                    if (r.IsMatch(connection.ConnectionSymbol) == false)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_008, Module = actPath, Message = string.Format("The connection symbol does not matches with the specified regular expression: {0}.", regex.RegularExpression) });
                    }
                }
                catch { }
            }

            // A missing or empty description is stricter for OtherConnection and gets its own id,
            // COM_006. Every other type gets COM_007. A present description is passed to
            // GenericChecker, which checks its text reference.
            if (connection.Description == null || string.IsNullOrEmpty(connection.Description.Value) == true)
            {
                if (connection.ConnectionType == ConnectionTypes.OtherConnectionT)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_006, Module = actPath, Message = "If the connection type is OtherConnection the description must be specified for the connection." });
                }
                else
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_007, Module = actPath, Message = "The connection's description element is not specified." });
                }
            }
            else
            {
                issueList.AddRange(GenericChecker.CheckDescrptionTextRef(connection.Description, actPath));
            }

            // Only cable and other connections are checked as a whole wire set. M-series
            // connectors are covered instead by the fixed per-wire rules below.
            if (connection.ConnectionType == ConnectionTypes.OtherConnectionT || connection.ConnectionType == ConnectionTypes.CableConnectionT)
            {
                // Each required function, C/Q, L+ and L-, is tested on its own. A connection with
                // no wires therefore gets all three issues.
                if (connection.Wires.FindAll(x => x.Function == WireFunction.CQ).Count == 0)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_009, Module = actPath, Message = "The connection must define a wire/pin with function C/Q." });
                }

                if (connection.Wires.FindAll(x => x.Function == WireFunction.Power_supply_positive).Count == 0)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_010, Module = actPath, Message = "The connection must define a wire/pin with function L+." });
                }

                if (connection.Wires.FindAll(x => x.Function == WireFunction.Power_supply_negative).Count == 0)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_011, Module = actPath, Message = "The connection must define a wire/pin with function L-." });
                }

                // Each function used by more than one wire is reported once, whatever the number
                // of wires that share it.
                foreach (WireFunction wires in connection.Wires.GroupBy(x => x.Function).Where(x => x.Count() > 1).Select(x => x.Key))
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_012, Module = actPath, Message = string.Format("The function: '{0}' is defined for multiple wire.", wires.GetEnumDescription()) });
                }

                // The same duplicate grouping is applied to colors. Two wires with the same color
                // give one COM_013 that names that color.
                foreach (WireColor color in connection.Wires.GroupBy(x => x.Color).Where(x => x.Count() > 1).Select(x => x.Key))
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_013, Module = actPath, Message = string.Format("The color: '{0}' is defined for multiple wire.", color.GetEnumDescription()) });
                }
            }

            // Every wire is checked on its own after the set-level checks, so one faulty wire can
            // add issues both here and above.
            foreach (Wire_t wire in connection.Wires)
            {
                // The wire name is appended to the connection sub-path, so each wire issue points
                // to the specific wire.
                string wActPath = Utility.Combine(actPath, wire.WireName.ToString());
                switch (wire.WireName)
                {

                    case WireType.Wire1:
                        issueList.AddRange(ValidateWire1(connection, wire, wActPath));
                        break;

                    case WireType.Wire2:
                        issueList.AddRange(ValidateWire2(connection, wire, wActPath));
                        break;

                    case WireType.Wire3:
                        issueList.AddRange(ValidateWire3(connection, wire, wActPath));
                        break;

                    case WireType.Wire4:
                        issueList.AddRange(ValidateWire4(connection, wire, wActPath));
                        break;

                    case WireType.Wire5:
                        issueList.AddRange(ValidateWire5(connection, wire, wActPath));
                        break;

                    // Wires 6 to 9 share one rule set. A WireName value not listed in this switch
                    // adds no issue.
                    case WireType.Wire6:
                    case WireType.Wire7:
                    case WireType.Wire8:
                    case WireType.Wire9:

                        issueList.AddRange(ValidateWireAny(connection, wire, wActPath));
                        break;
                }
            }

            return issueList;
        }

        /// <summary>
        /// The wireless form of ValidateConnection. It repeats the product ref, symbol and
        /// description checks, but it skips all wire dispatch and uses two wireless rules in their
        /// place.
        /// </summary>
        internal static List<Issue_t> ValidateWirelessConnection(Connection_t connection, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();
            string actPath = Utility.Combine(path, string.Join(", ", connection.ProductRefs));

            if (connection.ProductRefs.Count == 0)
            {
                issueList.Add(new Issue_t() { Id = IssueId.COM_002, Module = path, Message = "There is a connection without any referenced product id." });
            }

            foreach (string productId in connection.ProductRefs.Select(o => o).GroupBy(x => x).Where(x => x.Count() > 1).Select(x => x.Key))
            {
                issueList.Add(new Issue_t() { Id = IssueId.COM_003, Module = actPath, Message = string.Format("The product id: '{0}' occurs multiple time in the defined connection.", productId) });
            }

            if (!string.IsNullOrEmpty(connection.ConnectionSymbol))
            {
                try
                {
                    RegularExpressionProperty_t regex = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.ConnectionSymbolRegularExpressionPattern));

                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex.RegularExpression);

                    if (r.IsMatch(connection.ConnectionSymbol) == false)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_008, Module = actPath, Message = string.Format("The connection symbol does not matches with the specified regular expression: {0}.", regex.RegularExpression) });
                    }
                }
                catch { }
            }

            if (connection.Description == null || string.IsNullOrEmpty(connection.Description.Value) == true)
            {
                if (connection.ConnectionType == ConnectionTypes.OtherConnectionT)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_006, Module = actPath, Message = "If the connection type is OtherConnection the description must be specified for the connection." });
                }
                else
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_007, Module = actPath, Message = "The connection's description element is not specified." });
                }
            }
            else
            {
                issueList.AddRange(GenericChecker.CheckDescrptionTextRef(connection.Description, actPath));
            }

            // A wireless connection must be of type OtherConnection. The wire count is checked
            // only after that passes, so a wrong type never also yields COM_041.
            if (connection.ConnectionType != ConnectionTypes.OtherConnectionT)
            {
                issueList.Add(new Issue_t() { Id = IssueId.COM_040, Module = actPath, Message = "The defined connection type for wireless (Bridge) Device must be 'OtherConnection'." });
            }
            else if (connection.Wires.Count > 0)
            {
                issueList.Add(new Issue_t() { Id = IssueId.COM_041, Module = actPath, Message = "Wires with specific function and color should not be defined when wireless profile is used." });
            }

            return issueList;
        }

        /// <summary>
        /// 5.4 IODD-5: Check product id in the connections it must exists in the device variant collection and multiple ProductRef occurance
        /// </summary>
        public static List<Issue_t> ValidateConnections(List<Connection_t> connections, DeviceIdentity_t deviceIdentity, bool isWireless, string path)
        {
            // Checks the product id links in both directions, then runs the per-connection checks.
            // All issues at this level use the caller's path rather than a sub-path per
            // connection.
            List<Issue_t> issueList = new List<Issue_t>();

            foreach (DeviceVariant_t variant in deviceIdentity.DeviceVariantCollection.DeviceVariants)
            {
                // Variants without a product id are skipped here. Any other variant id that no
                // connection lists raises COM_001.
                if (variant.ProductId != null && connections.Exists(x => x.ProductRefs.Contains(variant.ProductId)) == false)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_001, Module = path, Message = string.Format("The device variant with product id: '{0}' does not have a defined connection.", variant.ProductId) });
                }
            }

            foreach (Connection_t connection in connections)
            {
                foreach (string productId in connection.ProductRefs)
                {
                    // string.Equals compares safely when a variant's ProductId is null. A
                    // reference with no matching variant raises COM_005 once for each connection
                    // that lists it.
                    if (deviceIdentity.DeviceVariantCollection.DeviceVariants.Exists(x => string.Equals(x.ProductId, productId)) == false)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_005, Module = path, Message = string.Format("The product id: '{0}' does not exists in the device variant collection.", productId) });
                    }
                }
            }

            // 5.6 IODD-15: Check conditional connection multiple use on more than one connection
            foreach (DeviceVariant_t variant in deviceIdentity.DeviceVariantCollection.DeviceVariants)
            {
                // Counts the connections that list this variant's id. A connection that lists the
                // id twice still counts once here; that duplicate is reported as COM_003 by the
                // per-connection check.
                if (connections.FindAll(x => x.ProductRefs.Exists(y => y.Equals(variant.ProductId))).Count > 1)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_004, Module = path, Message = string.Format("Multiple connections are referencing the product id: '{0}'.", variant.ProductId) });
                }
            }

            // The flag set by the profile check decides the rule set. Every connection in the list
            // is checked with the same flag.
            if (isWireless == true)
            {
                foreach (Connection_t connection in connections)
                {
                    issueList.AddRange(ValidateWirelessConnection(connection, path));
                }
            }
            else
            {
                foreach (Connection_t connection in connections)
                {
                    issueList.AddRange(ValidateConnection(connection, path));
                }
            }

            return issueList;
        }

        #endregion Connections

        #region Networks

        /// <summary>
        /// Checks a wired profile's minimum cycle time against range, step grid and the computed
        /// shortest cycle. It also checks the PREOPERATE and OPERATE M-sequence types against the
        /// process data lengths, and then validates the connections.
        /// </summary>
        public static List<Issue_t> ValidateWiredNetworkProfile(CommNetworkProfile_t commNetworkProfile, OperateModeType operateModeType, PreoperateModeType preoperateModeType, DeviceIdentity_t deviceIdentity, IOLinkProcessDataCollection_t processDataCollection, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // The timing and M-sequence checks run only when a profile is given.
            if (commNetworkProfile != null)
            {
                int pd_inLen = 0;
                // Only the first collection item that defines ProcessDataIn is used. The bit
                // length is rounded up to whole bytes: 1 bit gives 1, 9 bits give 2, 16 bits give
                // 2 and 17 bits give 3. No input definition leaves the length at 0.
                var knownPdiQ = processDataCollection.Items.FirstOrDefault(x => x.ProcessDataIn != null);
                if (knownPdiQ != null)   // (use my own IODD model, not the reader)
                {
                    //  Convert the total length from "bit" to "byte" (1 bit -> 1 byte). + round up to avoid 0!
                    pd_inLen = (knownPdiQ.ProcessDataIn.BitLength + 7) / 8;
                }
                
                // Same for output
                int pd_outLen = 0;
                // Output is sized the same way from the first item that has ProcessDataOut, so
                // later items with other lengths are ignored.
                var knownPdOutQ = processDataCollection.Items.FirstOrDefault(x => x.ProcessDataOut != null);
                if (knownPdOutQ != null)   // (use my own IODD model, not the reader)
                {
                    pd_outLen = (knownPdOutQ.ProcessDataOut.BitLength + 7) / 8;
                }

                // Call the Reference Function
                uint BCT = Utility.CalculateShortestCycleTime(Utility.GetOperateTypeOnRequestDataLength( operateModeType), pd_inLen, pd_outLen, commNetworkProfile.TransportLayers.PhysicalLayer.Bitrate);
                // Call Normalize to Round up
                uint _normBCT = Utility.NormalizeCycleTime(BCT);

                // The operate type is first mapped by GetOperateTypeOnRequestDataLength, then
                // passed with both byte lengths and the physical layer bitrate to get the shortest
                // cycle. That value is rounded by NormalizeCycleTime. A MinCycleTime of 0 skips
                // every cycle time check that follows.
                if (((PhysicalLayer_t)commNetworkProfile.TransportLayers.PhysicalLayer).MinCycleTime != 0)
                {
                    uint time = ((PhysicalLayer_t)commNetworkProfile.TransportLayers.PhysicalLayer).MinCycleTime;

                    // The range 400..132800 µs is checked first. A value outside it gets only the
                    // range issue and never reaches the step or shortest-cycle checks.
                    if (time < 400)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_029, Module = path, Message = string.Format("The specified cycle time ({0} μs) is shorter than the shortest possible minimum cycle time (400 μs).", time.ToString()) });
                    }
                    else if (time > 132800)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_030, Module = path, Message = string.Format("The specified cycle time ({0} μs) is longer than the longest possible minimum cycle time (132800 μs).", time.ToString()) });
                    }
                    else
                    {
                        // Call the BCT to verify if the min Cycle Time is valid
                        if (time < _normBCT)
                        {
                            // A time below the computed shortest cycle is reported as an error.
                            issueList.Add(new Issue_t() { Id = IssueId.COM_028, Module = path, Message = string.Format("The specified cycle time ({0} μs) is shorter than the shortest possible cycle time ({1} μs) calculated for the actual M-sequence Type.", time.ToString(), _normBCT.ToString()) });
                        }
                        // A time above the shortest cycle is also reported, as a hint that the
                        // device could run faster. Only a time exactly equal to the normalized
                        // value avoids both COM_028 and COM_033.
                        if (time > _normBCT)
                        { issueList.Add(new Issue_t() { Id = IssueId.COM_033, Module = path, Message = string.Format("The specified cycle time ({0} μs) could be shorter for the given M-sequence Type. The shortest possible cycle time is: {1} μs.", time.ToString(), _normBCT.ToString()) }); }

                        // The allowed grid has three bands: steps of 100 µs up to 6300, steps of
                        // 400 µs from 6400 to 31600, and steps of 1600 µs from 32000 to 132800.
                        if (time <= 6300)
                        {
                            if (time % 100 != 0)
                            {
                                // The suggestion rounds up to the next step. For example, 450
                                // gives 450 % 100 = 50, and 450 + 50 = 500.
                                uint cycleTimeTmp = (time + (100 - (time % 100)));
                                issueList.Add(new Issue_t() { Id = IssueId.COM_042, Module = path, Message = string.Format("The specified cycle time ({0} μs) is invalid, in the range [400μs - 6300μs] steps of 100μs must be used (the closest valid cycle time is: {1}μs).", time.ToString(), cycleTimeTmp.ToString()) });
                            }
                        }
                        else if (time >= 6400 && time <= 31600)
                        {
                            if (time % 400 != 0)
                            {
                                // Same rounding in the 400 µs band. For example, 6500 % 400 = 100,
                                // so 6500 + 300 = 6800.
                                uint cycleTimeTmp = (time + (400 - (time % 400)));
                                issueList.Add(new Issue_t() { Id = IssueId.COM_042, Module = path, Message = string.Format("The specified cycle time ({0} μs) is invalid, in the range [6400μs - 31600μs] steps of 400μs must be used (the closest valid cycle time is: {1}μs).", time.ToString(), cycleTimeTmp.ToString()) });
                            }
                        }
                        else if (time >= 32000 && time <= 132800)
                        {
                            if (time % 1600 != 0)
                            {
                                // Same rounding in the 1600 µs band. For example, 33000 % 1600 =
                                // 1000, so 33000 + 600 = 33600.
                                uint cycleTimeTmp = (time + (1600 - (time % 1600)));
                                issueList.Add(new Issue_t() { Id = IssueId.COM_042, Module = path, Message = string.Format("The specified cycle time ({0} μs) is invalid, in the range [32000μs - 132800μs] steps of 1600μs must be used (the closest valid cycle time is: {1}μs).", time.ToString(), cycleTimeTmp.ToString()) });
                            }
                        }
                        else
                        {
                            // Reached for the values between bands, 6301..6399 and 31601..31999.
                            // For example, 6350 lands here and gets the band list instead of a
                            // suggested value.
                            issueList.Add(new Issue_t() { Id = IssueId.COM_042, Module = path, Message = string.Format("The specified cycle time ({0} μs) is invalid, the minimum cycle time must be in range [400μs - 6300μs], [6400μs - 31600μs] or [32000μs - 132800μs].", time.ToString()) });
                        }
                    }
                }

                // IODD-34 warning
                if (preoperateModeType == PreoperateModeType.Type_0)
                {
                    // A TYPE_0 PREOPERATE setting is reported as a recommendation. It is
                    // independent of the OPERATE checks below.
                    issueList.Add(new Issue_t() { Id = IssueId.COM_039, Module = path, Message = string.Format("It is highly recommended for Devices not to use TYPE_0 (in PREOPERATE mode) thus improving error discovery when Master restarts communication.") });
                }

                // Each OPERATE M-sequence type allows certain byte lengths computed above. Every
                // violation uses COM_031 and is added on its own, so one type can yield several
                // issues. Types without a case add nothing.
                switch (operateModeType)
                {
                    case OperateModeType.Type_0:
                        // TYPE_0 allows no process data in either direction. It always adds
                        // COM_034 as well, even when the lengths are valid.
                        if (pd_inLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }

                        issueList.Add(new Issue_t() { Id = IssueId.COM_034, Module = path, Message = string.Format("It is highly recommended for Devices not to use TYPE_0 (in OPERATE mode) thus improving error discovery when Master restarts communication.") });
                        break;

                    case OperateModeType.Type_Interleaved:
                        // Interleaved mode needs at least 3 bytes in one direction. For example,
                        // in = 2 and out = 2 fails, while in = 3 and out = 0 passes. It always
                        // adds the legacy note COM_035.
                        if (pd_inLen < 3 && pd_outLen < 3)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Either the process data input or output length must be at least 3 octet for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        issueList.Add(new Issue_t() { Id = IssueId.COM_035, Module = path, Message = string.Format("Interleaved OPERATE M-sequence mode type is for legacy Devices only.") });
                        break;

                    // The three TYPE_1 variants, 1_2, 1_V_8OD and 1_V_32OD, share one rule: no
                    // process data in either direction.
                    case OperateModeType.Type_1_2:
                        if (pd_inLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_1_V_8OD:
                        if (pd_inLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_1_V_32OD:
                        if (pd_inLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_2_1:
                        // Exactly 1 byte of input means 1..8 bits after the rounding above. A
                        // 9-bit input rounds to 2 bytes and fails here.
                        if (pd_inLen != 1)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input length must be between 1..8bit for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_2_2:
                        // Exactly 2 bytes of input means 9..16 bits, with no output. TYPE_2_3 and
                        // TYPE_2_4 below apply the same pair of rules to output.
                        if (pd_inLen != 2)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input length must be between 9..16bit for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_2_3:
                        if (pd_outLen != 1)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output length must be between 1..8bit for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_inLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_2_4:
                        if (pd_outLen != 2)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output length must be between 9..16bit for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_inLen > 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input definition is not allowed for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_2_5:
                        // TYPE_2_5 needs exactly 1 byte in each direction.
                        if (pd_inLen != 1)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input length must be between 1..8bit for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen != 1)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output length must be between 1..8bit for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_2_6:
                        // Both directions are capped at 2 bytes, and at least one must reach 2.
                        // For example, in = 1 and out = 1 fails the last test, while in = 2 and
                        // out = 0 passes.
                        if (pd_inLen > 2)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data input length must be less or equal than 2 byte for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_outLen > 2)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Process data output length must be less or equal than 2 byte for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        if (pd_inLen < 2 && pd_outLen < 2)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("Either the process data input or output length must be 2 byte for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;

                    case OperateModeType.Type_2_V_1OD:

                        // With one side empty, the other must be at least 3 bytes: in = 0 and out
                        // = 2 fails, while out = 3 passes. With both sides used, the sum must be
                        // at least 3: in = 1 and out = 1 fails, while in = 1 and out = 2 passes.
                        if (pd_inLen == 0 || pd_outLen == 0)
                        {
                            if (pd_inLen < 3 && pd_outLen < 3)
                            {
                                issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("When one of the process data channels (input or output) is of 0 length then the other must be at least 3 octets long for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                            }
                        }
                        else
                        {
                            if ((pd_inLen + pd_outLen) < 3)
                            {
                                issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("One of the process data channels (input or output) must be at least 1 bit long and the other at least 9 bits long for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                            }
                        }

                        break;

                    case OperateModeType.Type_2_V_2OD:
                    case OperateModeType.Type_2_V_8OD:
                    case OperateModeType.Type_2_V_32OD:
                        // These variable types only require that some process data is defined.
                        // Lengths are not otherwise limited here.
                        if (pd_inLen == 0 && pd_outLen == 0)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("At least the process data input or output must be defined for the used Operate M-sequence Type ({0}).", operateModeType.GetEnumDescription()) });
                        }
                        break;
                }
            }

            // Wired connections are always validated with the wireless flag false, so the per-wire
            // rules apply.
            issueList.AddRange(ValidateConnections(((PhysicalLayer_t)commNetworkProfile.TransportLayers.PhysicalLayer).Connections, deviceIdentity, false, path));

            return issueList;
        }

        /// <summary>
        /// Checks a non-bridge wireless profile: the revision format, the TX power range and the
        /// cycle times, then its connections with the wireless flag set.
        /// </summary>
        private static List<Issue_t> ValidateWirelessNetworkProfile(WirelessCommNetworkProfile_t commNetworkProfile, DeviceIdentity_t deviceIdentity, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // A missing revision gets COM_036, and the pattern check is skipped.
            if (string.IsNullOrEmpty(commNetworkProfile.IOLinkWirelessRevision))
            {
                issueList.Add(new Issue_t() { Id = IssueId.COM_036, Module = path, Message = string.Format("The IO-Link wireless revision is not specified.") });
            }
            else
            {
                RegularExpressionProperty_t regex = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.WirelessRevisionRegularExpressionPattern));

                // An empty pattern in the settings turns the revision check off. A pattern that
                // fails to compile is caught and adds no issue.
                if (string.IsNullOrEmpty(regex.RegularExpression) == false)
                {
                    try
                    {
                        System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex.RegularExpression);

                        if (r.IsMatch(commNetworkProfile.IOLinkWirelessRevision) == false)
                        {
                            issueList.Add(new Issue_t() { Id = IssueId.COM_037, Module = path, Message = string.Format("The version ({1}) does not matches with the specified regular expression: {0}.", regex.RegularExpression, commNetworkProfile.IOLinkWirelessRevision) });
                        }

                    }
                    catch { }
                }
            }

            // Max Power -20 to 10
            if (commNetworkProfile.TransportLayers.PhysicalLayer.MaximumTxPower < -20 || commNetworkProfile.TransportLayers.PhysicalLayer.MaximumTxPower > 10)
            {
                // The accepted TX power range is inclusive, -20..10. For example, 10 passes and 11
                // fails.
                issueList.Add(new Issue_t() { Id = IssueId.COM_038, Module = path, Message = string.Format("The specified maximum TX power ({0}) is invalid, the valid value range is: -20..10..", commNetworkProfile.TransportLayers.PhysicalLayer.MaximumTxPower.ToString()) });
            }

            // The session setting chooses which timing fields are checked. In that mode, separate
            // input and output times are read from the wireless physical layer; otherwise the
            // single MinCycleTime is read from the cast base layer. Connections are checked after
            // either branch.
            if (ApplicationSettings_t.GetInstance().SessionSettings.IsV113WirelessDraft)
            {
                uint cycleTime = commNetworkProfile.TransportLayers.PhysicalLayer.WMinCycleTimeIn;

                // Zero means not set, so the check is skipped. Otherwise the time must lie in
                // 5000..315000 µs on a 5000 µs grid, and only the first failing rule is reported.
                if (cycleTime != 0)
                {
                    if (cycleTime < 5000)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_029, Module = path, Message = string.Format("The specified WMinCycleTimeIn ({0} μs) is shorter than the shortest possible minimum cycle time (5000 μs).", cycleTime.ToString()) });
                    }
                    else if (cycleTime > 315000)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_030, Module = path, Message = string.Format("The specified WMinCycleTimeIn ({0} μs) is longer than the longest possible minimum cycle time (315000 μs).", cycleTime.ToString()) });
                    }
                    else if (cycleTime % 5000 != 0)
                    {
                        // Rounds up to the next 5000 µs step. For example, 12000 % 5000 = 2000, so
                        // 12000 + 3000 = 15000.
                        uint normalizedTime = (cycleTime + (5000 - (cycleTime % 5000)));
                        issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("The specified WMinCycleTimeIn ({0} μs) is invalid, must be in range [5ms - 315ms] steps of 5000μs (5ms). The closest valid cycle time is: {1}μs.", cycleTime.ToString(), normalizedTime.ToString()) });
                    }
                }

                // The output time reuses the variable and runs the same three rules independently,
                // so input and output can each add an issue.
                cycleTime = commNetworkProfile.TransportLayers.PhysicalLayer.WMinCycleTimeOut;

                if (cycleTime != 0)
                {
                    if (cycleTime < 5000)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_029, Module = path, Message = string.Format("The specified WMinCycleTimeOut ({0} μs) is shorter than the shortest possible minimum cycle time (5000 μs).", cycleTime.ToString()) });
                    }
                    else if (cycleTime > 315000)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_030, Module = path, Message = string.Format("The specified WMinCycleTimeOut ({0} μs) is longer than the longest possible minimum cycle time (315000 μs).", cycleTime.ToString()) });
                    }
                    else if (cycleTime % 5000 != 0)
                    {
                        uint normalizedTime = (cycleTime + (5000 - (cycleTime % 5000)));
                        issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("The specified WMinCycleTimeOut ({0} μs) is invalid, must be in range [5ms - 315ms] steps of 5000μs (5ms). The closest valid cycle time is: {1}μs.", cycleTime.ToString(), normalizedTime.ToString()) });
                    }
                }
            }
            else
            {
                // Min Cycle Time Section
                uint cycleTime = ((PhysicalLayer_t)commNetworkProfile.TransportLayers.PhysicalLayer).MinCycleTime;

                // Same 5000 µs grid as above, applied to the single MinCycleTime when the draft
                // setting is off.
                if (cycleTime != 0)
                {
                    if (cycleTime < 5000)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_029, Module = path, Message = string.Format("The specified MinCycleTime ({0} μs) is shorter than the shortest possible minimum cycle time (5000 μs).", cycleTime.ToString()) });
                    }
                    else if (cycleTime > 315000)
                    {
                        issueList.Add(new Issue_t() { Id = IssueId.COM_030, Module = path, Message = string.Format("The specified MinCycleTime ({0} μs) is longer than the longest possible minimum cycle time (315000 μs).", cycleTime.ToString()) });
                    }
                    else if (cycleTime % 5000 != 0)
                    {
                        uint normalizedTime = (cycleTime + (5000 - (cycleTime % 5000)));
                        issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("The specified MinCycleTime ({0} μs) is invalid, must be in range [5ms - 315ms] steps of 5000μs (5ms). The closest valid cycle time is: {1}μs.", cycleTime.ToString(), normalizedTime.ToString()) });
                    }
                }
            }

            // Connection Section
            issueList.AddRange(ValidateConnections(((PhysicalLayer_t)commNetworkProfile.TransportLayers.PhysicalLayer).Connections, deviceIdentity, true, path));

            return issueList;
        }

        /// <summary>
        /// A bridge profile gets only the MinCycleTime grid check and the wireless connection
        /// checks. Revision and TX power are not tested here.
        /// </summary>
        private static List<Issue_t> ValidateWirelessBridgeNetworkProfile(WirelessCommNetworkProfile_t commNetworkProfile, DeviceIdentity_t deviceIdentity, string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Min Cycle Time Section
            uint cycleTime = ((PhysicalLayer_t)commNetworkProfile.TransportLayers.PhysicalLayer).MinCycleTime;

            if (cycleTime != 0)
            {
                if (cycleTime < 5000)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_029, Module = path, Message = string.Format("The specified cycle time ({0} μs) is shorter than the shortest possible minimum cycle time (5000 μs).", cycleTime.ToString()) });
                }
                else if (cycleTime > 315000)
                {
                    issueList.Add(new Issue_t() { Id = IssueId.COM_030, Module = path, Message = string.Format("The specified cycle time ({0} μs) is longer than the longest possible minimum cycle time (315000 μs).", cycleTime.ToString()) });
                }
                else if (cycleTime % 5000 != 0)
                {
                    // Rounds up like the other 5000 µs checks. For example, 7000 gives 7000 + 3000
                    // = 10000.
                    uint cycleTimeTmp = (cycleTime + (5000 - (cycleTime % 5000)));
                    issueList.Add(new Issue_t() { Id = IssueId.COM_031, Module = path, Message = string.Format("The specified cycle time ({0} μs) is invalid, must be in range [5ms - 315ms] steps of 5000μs (5ms). The closest valid cycle time is: {1}μs.", cycleTime.ToString(), cycleTimeTmp.ToString()) });
                }
            }

            // Connection Section
            issueList.AddRange(ValidateConnections(((PhysicalLayer_t)commNetworkProfile.TransportLayers.PhysicalLayer).Connections, deviceIdentity, true, path));

            return issueList;
        }

        /// <summary>
        /// The process data collection and both mode types are used only on the wired path. The
        /// wireless paths ignore them.
        /// </summary>
        public static List<Issue_t> Validate
        (
            CommNetworkProfileBase_t commNetworkProfile,
            IOLinkProcessDataCollection_t processDataCollection,
            OperateModeType operateModeType,
            PreoperateModeType preoperateModeType,
            DeviceIdentity_t deviceIdentity, 
            string path)
        {
            List<Issue_t> issueList = new List<Issue_t>();

            // Wireless is tested first with a safe cast, so a WirelessCommNetworkProfile_t never
            // reaches the wired branch even if it is also related to the wired type.
            WirelessCommNetworkProfile_t wirelessProfile = commNetworkProfile as WirelessCommNetworkProfile_t;

            if (wirelessProfile != null)
            {
                // The physical layer's IsBridge flag chooses the lighter bridge rule set.
                if (wirelessProfile.TransportLayers.PhysicalLayer.IsBridge)
                {
                    issueList.AddRange(ValidateWirelessBridgeNetworkProfile(wirelessProfile, deviceIdentity, path));
                }
                else
                {
                    issueList.AddRange(ValidateWirelessNetworkProfile(wirelessProfile, deviceIdentity, path));
                }
            }
            else
            {
                // A profile of neither type, or a null profile, fails both casts and returns an
                // empty list.
                CommNetworkProfile_t wiredProfile = commNetworkProfile as CommNetworkProfile_t;
                if (wiredProfile != null)
                {
                    issueList.AddRange(ValidateWiredNetworkProfile(wiredProfile, operateModeType, preoperateModeType, deviceIdentity, processDataCollection, path));
                }
            }

            return issueList;
        }
        #endregion Networks

        #endregion Methods
    }
}
