/*
 * Describes rule and property settings for checkers. Each property carries a PropertyId and
 * description and comes in three kinds: a regex pattern, an integer maximum, or a list of integer
 * ranges. RuleProperty_t pairs an IssueId with an IssueType and description, and JsonSettings
 * keeps text per issue id and per property id. BaseProperty_t derives a readable Name from the
 * PropertyId enum name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Checkers {
    public class RegularExpressionProperty_t : BaseProperty_t {
        private string _regularExpression;
        public string RegularExpression {
            get => _regularExpression;
            set {
                try {
                    // Building a Regex checks the pattern, so an invalid one throws before the
                    // field is set and the old value stays in place.
                    var rx = new System.Text.RegularExpressions.Regex(value);
                    _regularExpression = value;
                    OnPropertyChanged();
                }
                catch {

                    throw;
                }
            }
        }

        public RegularExpressionProperty_t(PropertyId id, string regex, string desc) {
            PropertyId = id;
            // Goes through the validating setter, so a bad pattern makes the constructor throw.
            RegularExpression = regex;
            Description = desc;
        }
    }

    public class MaximumValueProperty_t : BaseProperty_t {
        public int MaximumValue { get; set; }

        public MaximumValueProperty_t(PropertyId id, int val, string desc) {
            PropertyId = id;
            MaximumValue = val;
            Description = desc;
        }
    }

    public class AllowedRangeProperty_t : BaseProperty_t {

        public ObservableCollection<Classes.Range_t<int>> AllowedRange { get; set; }
     
        /// <summary>
        /// Leaves AllowedRange null until it is assigned.
        /// </summary>
        public AllowedRangeProperty_t()
        {
            
        }

        public AllowedRangeProperty_t(PropertyId id, ObservableCollection<Range_t<int>> range, string desc) {
            PropertyId = id;
            AllowedRange = range;
            Description = desc;
        }
    }

    public class BaseProperty_t : ViewModelBase_t {
        public PropertyId PropertyId { get; set; }
        public string Description { get; set; }
       
        public string Name {
            get {
                char[] buffer = new char[50];
                string result = "";
                string propertyid = PropertyId.ToString();
                if (!string.IsNullOrEmpty(propertyid) && !string.IsNullOrWhiteSpace(propertyid)) {

                    // Puts a space before every uppercase A–Z, with i running ahead of j by one
                    // per capital; for example MaximumValue becomes " Maximum Value".
                    for (int j = 0, i = 0; j < propertyid.Length; i++, j++) {
                        if (propertyid[j] >= 65 && propertyid[j] <= 90) {
                            buffer[i] = ' ';
                            buffer[i + 1] = propertyid[j];
                            i++;
                        }
                        else {
                            buffer[i] = propertyid[j];
                        }
                    }
                    // Skips the '\0' slots of the buffer that were never written.
                    foreach (var c in buffer) {
                        if (c != 0) {
                            result += c;
                        }
                    }
                    // These checks run before Trim, so they include the leading space; they
                    // restore compound words that the per-capital split breaks up, such as ISDU
                    // from " I S D U".
                    if (result.Equals(" Single Value Name Pattern")) {
                        result = "SingleValue Name Pattern";
                    }
                    else if (result.Equals(" Maximum Single Value Name Length")) {
                        result = "Maximum SingleValue Name Length";
                    }
                    else if (result.Equals(" Maximum Number Of Single Values")) {
                        result = "Maximum Number Of Single Values";
                    }
                    else if (result.Equals(" Maximum I S D U Length")) {
                        result = "Maximum ISDU Length";
                    }
                    return result.Trim();
                }

                return "";
                
            }
        }
     }

    public class RuleProperty_t {
        public IssueType Type { get; set; }
        public IssueId Id { get; set; }
        public string Description { get; set; }

        public RuleProperty_t(IssueId id, IssueType type, string desc) {
            Id = id;
            Type = type;
            Description = desc;
        }
    }

    public class JsonSettings {
        /// <summary>
        /// Public fields that start empty, keyed by issue id and property id.
        /// </summary>
        public Dictionary<IssueId, string> issues = new();
        public Dictionary<PropertyId, string> properties = new(); 
    }
}
