/*
 * Validates a device's event collection. Validate reports each event code that appears more than
 * once, then runs ValidateEvent on each event. It passes a profile flag, set when the device
 * declares profile characteristics, and the caller's compatibility flag. ValidateEvent checks that
 * the code falls within an allowed range, chosen by the profile flag, then checks the name. The
 * missing-description issue id depends on compatibility mode.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Types;
using static SolvoTra.IODD_Editor.Classes.Utility;
using System.Windows;

namespace SolvoTra.IODD_Editor.Checkers
{
    public static class EventChecker
    {
        public static string BaseModuleName = "Events";
        /// <summary>
        /// The allowed event ranges are read from here on every call.
        /// </summary>
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();

        /// <summary>
        /// profile chooses which range set the code must fall into; compatibleWith only chooses
        /// which issue id is raised for a missing description.
        /// </summary>
        public static List<Issue_t> ValidateEvent(Event_t vendorEvent, string path, bool profile = false, bool compatibleWith = false)
        {
            List<Issue_t> issueCollection = new List<Issue_t>();
            SolvoTra.IOLink.IODD.Types.NumberFormat numberFormat = ApplicationSettings_t.GetInstance().UserSettings.NumberFormat;

            // The path includes the event name when there is one and always includes the code
            // formatted in the user's number format, so each event's issues can be told apart in
            // the list.
            if (vendorEvent.Name != null && !string.IsNullOrEmpty(vendorEvent.Name.Value)) { path = Utility.Combine(path, vendorEvent.Name.Value + " (EventCode: " + Utility.FormatNumber(vendorEvent.Code, numberFormat, true) + ")"); }
            else { path = Utility.Combine(path, "EventCode: " + Utility.FormatNumber(vendorEvent.Code, numberFormat, true)); }

            if (profile)
            {
                // A range set configured in SetRanges wins; when no entry has this PropertyId, the
                // default from LookupTable is used. Bounds are inclusive: with ranges 10–20 and
                // 30–40, code 20 passes and code 25 raises E_002, which lists both ranges.
                System.Collections.ObjectModel.ObservableCollection<Range_t<int>> allowedEventRanges = CheckerSettings.AllowedEventRanges.SetRanges.FirstOrDefault(x => x.PropertyId == PropertyId.AllowedEventRangesWithProfile)?.AllowedRange ?? CheckerSettings.AllowedEventRanges.LookupTable[PropertyId.AllowedEventRangesWithProfile];
                // A null match is treated as no range containing the code.
                Utility.FindItem<Range_t<int>>(allowedEventRanges, x => x.Minimum <= vendorEvent.Code && vendorEvent.Code <= x.Maximum, out Range_t<int> matchedAllowedEventRange);

                if (matchedAllowedEventRange == null) { issueCollection.Add(new Issue_t() { Id = IssueId.E_002, Module = path, Message = $"The event code is in a reserved range. The allowed value ranges are: {string.Join(", ", allowedEventRanges.Select(o => o.ToString()))}." }); }
            }
            else
            {
                // Same check as in the profile branch, against the range set used when the device
                // has no profile characteristics.
                System.Collections.ObjectModel.ObservableCollection<Range_t<int>> allowedEventRanges = CheckerSettings.AllowedEventRanges.SetRanges.FirstOrDefault(x => x.PropertyId == PropertyId.AllowedEventRanges)?.AllowedRange ?? CheckerSettings.AllowedEventRanges.LookupTable[PropertyId.AllowedEventRanges];
                Utility.FindItem<Range_t<int>>(allowedEventRanges, x => x.Minimum <= vendorEvent.Code && vendorEvent.Code <= x.Maximum, out Range_t<int> matchedAllowedEventRange);

                if (matchedAllowedEventRange == null) { issueCollection.Add(new Issue_t() { Id = IssueId.E_002, Module = path, Message = $"The event code is in a reserved range. The allowed value ranges are: {string.Join(", ", allowedEventRanges.Select(o => o.ToString()))}." }); }
            }

            if (vendorEvent.Name == null || string.IsNullOrEmpty(vendorEvent.Name.Value) || string.IsNullOrWhiteSpace(vendorEvent.Name.Value)) { issueCollection.Add(new Issue_t() { Id = IssueId.E_003, Module = path, Message = $"The name for the event is not specified." }); }
            // A non-null name goes to GenericChecker even when it is blank, so E_003 and the name
            // text checks can both fire.
            if (vendorEvent.Name != null) { issueCollection.AddRange(GenericChecker.CheckNameTextRef(vendorEvent.Name, path, "name")); }

            // Only one issue is raised for a missing description: E_007 in compatibility mode,
            // otherwise E_004.
            if (vendorEvent.Description == null)
            {
                if (compatibleWith) { issueCollection.Add(new Issue_t() { Id = IssueId.E_007, Module = path, Message = $"The description for the event is not specified, the description of the event is mandatory when backward compatibility is set (Communication/Compatible with 1.0)." }); }
                else { issueCollection.Add(new Issue_t() { Id = IssueId.E_004, Module = path, Message = $"The description for the event is not specified." }); }
            }
            else { issueCollection.AddRange(GenericChecker.CheckDescrptionTextRef(vendorEvent.Description, path)); }

            return issueCollection;
        }

        public static List<Issue_t> Validate(IEnumerable<Event_t> eventCollection, Features_t features, bool compatibleWith)
        {
            string path = BaseModuleName;
            List<Issue_t> issueCollection = new List<Issue_t>();

            // Each repeated code is reported once, shown in decimal and as four hex digits: code
            // 16 appearing twice gives "16 (0x0010)".
            var unique = from item in eventCollection
                         group item by item.Code into g
                         where g.Count() > 1
                         select g.Key;

            foreach (ushort u in unique)
            { issueCollection.Add(new Issue_t() { Id = IssueId.E_001, Module = path, Message = $"The event code: {u.ToString()} (0x{u.ToString("X4")}) appears more than one time in the event collection." }); }


            foreach (var vendorEvent in eventCollection)
            { issueCollection.AddRange(ValidateEvent(vendorEvent, path, features.ProfileCharacteristic.Count > 0, compatibleWith)); }

            return issueCollection;
        }
    }
}
