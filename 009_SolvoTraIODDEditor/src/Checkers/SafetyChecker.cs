/*
 * Checks a device description's variables and process data against safety-device rules, and
 * reports each broken rule as an Issue_t that carries an SFT code and the given module path.
 * Validate is the entry point. It first gathers the variable findings from ValidateVariables, then
 * adds the process data findings, and returns both in that order. The static lists and range set
 * up the checks, and no state is kept between calls, so each call builds a fresh list and an empty
 * result means no rule fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;


namespace SolvoTra.IODD_Editor.Checkers
{
    public static class SafetyChecker
    {   
        /// <summary>
        /// Id prefixes a variable may start with; a match on any one entry is enough, so for
        /// example V_Temp passes through the V_ entry.
        /// </summary>
        public static List<string> AllowedVariablePrefixes = new List<string>()
        {
            "V_FSP_", "V_FST_", "V_",
        };

        /// <summary>
        /// Inclusive index bounds for V_FSP_ variables; an index equal to either bound is accepted.
        /// </summary>
        public static Range_t<ushort> SafetyParemeterRange = new Range_t<ushort>((ushort)16896, (ushort)17151);

        /// <summary>
        /// Index and display-name pairs that must each be present. Every pair whose index no
        /// variable carries yields its own SFT_005 issue, and the name is used only in the message.
        /// </summary>
        public static List<Tuple<ushort, string>> MandatoryParameters = new List<Tuple<ushort, string>>()
        {
            new Tuple<ushort, string>(2,  "System command"),
            new Tuple<ushort, string>(13,  "Profile Characteristic"),
            new Tuple<ushort, string>(14,  "PDInput Descriptor"),
            new Tuple<ushort, string>(15,  "PDOutput Descriptor"),
            new Tuple<ushort, string>(19,  "Product Id"),
            new Tuple<ushort, string>(21, "Serial Number"),
            new Tuple<ushort, string>(22,  "Hardware Revision"),
            new Tuple<ushort, string>(23,  "Firmware Revision"),
            new Tuple<ushort, string>(24,  "Application Specific Tag"),
            new Tuple<ushort, string>(32,  "Error Count"),
            new Tuple<ushort, string>(36,  "Device Status"),
            new Tuple<ushort, string>(37,  "Detailed Device Status"),
        };

        public static List<string> AllowedMenuIds = new List<string>()
        {
            "ME_OR_Param_Standard", "ME_MR_Param_Standard", "ME_SR_Param_Standard", "ME_OR_Param_FST", "ME_MR_Param_FST",
            "ME_SR_Param_FST", "ME_OR_Param_FSP", "ME_MR_Param_FSP", "ME_SR_Param_FSP"
        };

        /// <summary>
        /// Runs the per-variable rules (id prefix, and a default for read/write variables) and then
        /// the collection-wide rules: no direct parameter page 2, mandatory indexes, system command
        /// 130 and safety parameter index ranges.
        /// </summary>
        private static List<Issue_t> ValidateVariables(VariableCollection_t variableCollection, string path)
        {
            List<Issue_t> issues = new List<Issue_t>();
            foreach(Variable_t variable in variableCollection.Variables)
            {
                // Variables with a null Id skip the prefix check instead of failing it.
                if (variable.Id != null && !AllowedVariablePrefixes.Exists(x => variable.Id.StartsWith(x)))
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.SFT_001,
                        Module = path,
                        Message = string.Format("The variable id: {0} shall start with V_ or V_FSP_ or V_FST_." , variable.Id)
                    });
                // Only variables that are both readable and writable need a default; read-only or
                // write-only variables pass without one.
                if (variable.AccessRights.Read && variable.AccessRights.Write && variable.DefaultValue == null)
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.SFT_003,
                        Module = path,
                        Message = string.Format("The variable ({0}) is readable and writable so default value shall be given.", variable.Id)
                    });
            }
            // The mere presence of this standard variable reference raises the issue, whatever it
            // contains.
            if (variableCollection.StandardVariables.Exists(x => x.Id == "V_DirectParameters_2"))
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.SFT_004,
                    Module = path,
                    Message = string.Format("The Direct Parameter Page 2 shall not be used.")
                });
            }
            foreach (Tuple<ushort, string> parameter in MandatoryParameters)
            {
                // Matched by Index alone, so any variable at index 2 satisfies the System command
                // entry, whatever its Id.
                if (!variableCollection.Variables.Exists(x => x.Index == parameter.Item1))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.SFT_005,
                        Module = path,
                        Message = string.Format("The parameter: '{1}' (index: {0}) is mandatory." , parameter.Item1.ToString(), parameter.Item2)
                    });
                }
            }
            StdVariableRef_t systemCommands = variableCollection.StandardVariables.Find(x => x.Id == "V_SystemCommand");
            // Without a V_SystemCommand reference the 130 rule is not checked, so SFT_006 cannot
            // arise.
            if (systemCommands != null)
            {
                // Values are compared as strings, so an entry only counts if its value text is
                // exactly "130".
                if(!systemCommands.StdSingleValueRefs.Exists(x => x.Value.Equals("130"))){
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.SFT_006,
                        Module = path,
                        Message = string.Format("The system command 'Restore Factory Settings' (130) is mandatory.")
                    });
                }
            }
            // Only ids starting with V_FSP_ are range-checked; V_FST_ and other V_ variables are
            // not.
            var safetyParameters = variableCollection.Variables.FindAll(x => x.Id != null && x.Id.StartsWith("V_FSP_"));
            foreach (Variable_t safetyParameter in safetyParameters)
            {
                // The index in the message is formatted with the user's number format setting.
                if (safetyParameter.Index < SafetyParemeterRange.Minimum || safetyParameter.Index > SafetyParemeterRange.Maximum)
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.SFT_007,
                        Module = path,
                        Message = string.Format("The safety parameter's ({1}) index ({0}) must be in range {2}.", Utility.FormatNumber(safetyParameter.Index, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true),  safetyParameter.Id, SafetyParemeterRange.ToString())
                    });
            }

            return issues;
        }

        /// <summary>
        /// Returns the variable findings first, followed by the findings about process data types
        /// and process data count.
        /// </summary>
        public static List<Issue_t> Validate(VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection, IOLinkProcessDataCollection_t processDataCollection, MenuCollection_t menuCollection, String path)
        {
            List<Issue_t> issues = new List<Issue_t>();
            issues.AddRange(ValidateVariables(variableCollection, path));
            // Counts every process data item, whether or not it defines an input or an output.
            int processDataWithPdInOut = 0;
            foreach(ProcessDataModel_t processData in processDataCollection.Items)
            {
                ++processDataWithPdInOut;
                // The runtime type must be exactly Record_t, so a type derived from Record_t still
                // raises SFT_002.
                if (processData.ProcessDataIn != null && processData.ProcessDataIn.Datatype.GetType() != typeof(Record_t))
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.SFT_002,
                        Module = path,
                        Message = string.Format("The process data in: {0} must be defined as Record_t data type.", processData.Id)
                    });
                if (processData.ProcessDataOut != null && processData.ProcessDataOut.Datatype.GetType() != typeof(Record_t))
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.SFT_002,
                        Module = path,
                        Message = string.Format("The process data out: {0} must be defined as Record_t data type.", processData.Id)
                    });

            }

            // Two or more items produce one SFT_008 issue, not one per extra item.
            if (processDataWithPdInOut > 1)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.SFT_008,
                    Module = path,
                    Message = string.Format("Multiple process data definitions are not allowed for safety devices.")
                });
            }

            return issues;
        }
    }
}
