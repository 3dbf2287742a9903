/*
 * Builds a checker configuration from the lookup tables held by the Rules, RegularExpressions,
 * UpperLimits and AllowedEventRanges objects. Each constructor first creates all five settings
 * objects, then copies every lookup entry twice: into the owning object's Set collection as a
 * typed property with a placeholder description, and into JsonSettings as a string. Issues go to
 * JsonSettings.issues, while regex, upper-limit and range entries all share
 * JsonSettings.properties, keyed by PropertyId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Checkers
{
    public class CheckerSettings
    {
        public AllowedEventRanges AllowedEventRanges { get; set; }
        public RegularExpressions RegularExpressions { get; set; }
        public Rules Rules { get; set; }
        public UpperLimits UpperLimits { get; set; }
        public JsonSettings JsonSettings { get; set; }

        /// <summary>
        /// The settings objects must exist before the loops, because each loop reads one object's
        /// LookupTable and writes to its Set collection and to JsonSettings.
        /// </summary>
        public CheckerSettings()
        {
            this.Rules = new Rules();
            this.AllowedEventRanges = new AllowedEventRanges();
            this.RegularExpressions = new RegularExpressions();
            this.UpperLimits = new UpperLimits();
            this.JsonSettings = new JsonSettings();

            // Each issue is stored twice: as a RuleProperty_t in SetRules, and in issues as the
            // IssueType's ToString text.
            foreach (KeyValuePair<IssueId, IssueType> issueItem in this.Rules.LookupTable) 
            {
                this.Rules.SetRules.Add(new RuleProperty_t(issueItem.Key, issueItem.Value, "rule desc"));
                this.JsonSettings.issues.Add(issueItem.Key, issueItem.Value.ToString());
            }

            foreach (KeyValuePair<PropertyId, string> property in this.RegularExpressions.LookupTable)
            {
                // The pattern string is passed through unchanged to both the typed property and
                // properties.
                this.RegularExpressions.SetRegex.Add(
                    new RegularExpressionProperty_t(property.Key, property.Value, $"regex desc"));
                this.JsonSettings.properties.Add(property.Key, property.Value);
            }

            foreach (KeyValuePair<PropertyId, int> property in this.UpperLimits.LookupTable)
            {
                // Limits are ints in the table but strings in properties, so a limit of 255 is
                // stored as "255".
                this.UpperLimits.SetMaxVals.Add( new MaximumValueProperty_t(property.Key, property.Value, $"maxVal desc"));
                this.JsonSettings.properties.Add(property.Key, property.Value.ToString());
            }

            foreach (KeyValuePair<PropertyId, ObservableCollection<Range_t<int>>> prop in this.AllowedEventRanges.LookupTable) 
            {
                // The typed property keeps the range collection itself, while properties receives
                // only the flattened text built below.
                this.AllowedEventRanges.SetRanges.Add(new AllowedRangeProperty_t(prop.Key, prop.Value, $"allowedRange desc"));

                // Each range's ToString is followed by a space, so ranges r1 and r2 give "r1 r2 ",
                // with a trailing space; an empty collection gives "".
                string sber = "";
                foreach(Range_t<int> ranges in prop.Value)
                {
                    sber += ranges.ToString()+" ";
                }

                this.JsonSettings.properties.Add(prop.Key, sber);
            }
        }

        /// <summary>
        /// Runs the same steps in the same order as the parameterless constructor; the only
        /// difference in output is the range text.
        /// </summary>
        public CheckerSettings(bool useDefaults)
        {
            this.Rules = new Rules();
            this.AllowedEventRanges = new AllowedEventRanges();
            this.RegularExpressions = new RegularExpressions();
            this.UpperLimits = new UpperLimits();
            this.JsonSettings = new JsonSettings();

            foreach (KeyValuePair<IssueId, IssueType> issueItem in this.Rules.LookupTable) 
            {
                this.Rules.SetRules.Add(new RuleProperty_t(issueItem.Key, issueItem.Value, "rule desc"));
                this.JsonSettings.issues.Add(issueItem.Key, issueItem.Value.ToString());
            }

            foreach (KeyValuePair<PropertyId, string> property in this.RegularExpressions.LookupTable)
            {
                this.RegularExpressions.SetRegex.Add(new RegularExpressionProperty_t(property.Key, property.Value, $"regex desc"));
                this.JsonSettings.properties.Add(property.Key, property.Value);
            }

            foreach (KeyValuePair<PropertyId, int> property in this.UpperLimits.LookupTable)
            {
                this.UpperLimits.SetMaxVals.Add( new MaximumValueProperty_t(property.Key, property.Value, $"maxVal desc"));
                this.JsonSettings.properties.Add(property.Key, property.Value.ToString());
            }

            foreach (KeyValuePair<PropertyId, ObservableCollection<Range_t<int>>> prop in this.AllowedEventRanges.LookupTable) 
            {
                this.AllowedEventRanges.SetRanges.Add(new AllowedRangeProperty_t(prop.Key, prop.Value, $"allowedRange desc"));

                string sber = "";
                // Here range strings are joined with no separator, so r1 and r2 give "r1r2".
                foreach(Range_t<int> ranges in prop.Value)
                {
                    sber += ranges.ToString();
                }

                this.JsonSettings.properties.Add(prop.Key, sber);
            }
        }
    }
}
