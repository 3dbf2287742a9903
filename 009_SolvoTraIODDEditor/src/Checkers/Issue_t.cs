/*
 * Holds one reported issue: assigning Id looks up its severity in the shared static
 * CheckerSettings, preferring a user rule in SetRules over the default LookupTable, and leaves
 * Type unchanged when neither has the id. CustomIssue_t instead carries a string id and takes its
 * type directly from the caller.
 */
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.Common.Utility.Extensions;

namespace SolvoTra.IODD_Editor.Checkers
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Issue as it will be stored for report purposes
    /// </summary>
    [Serializable]
    public class Issue_t
    {
        private IssueId _id;
        public IssueId Id
        {
            get => _id;
            set
            {
                _id = value;
                //determine type of issue: the severity the user set, else the default
                RuleProperty_t rule = CheckerSettings.Rules.SetRules.Find(x => x.Id == value);
                if (rule != null)
                {
                    Type = rule.Type;
                }
                else if (CheckerSettings.Rules.LookupTable.TryGetValue(Id, out var issueType))
                {
                    Type = issueType;
                }
            }
        }

        public string Module { get; set; }

        public IssueType Type { get; set; }
        public string Message { get; set; }

        public string Specification { get; set; }

        public Issue_t()
        {

        }

        public Issue_t( IssueId id, string module)
        {
            Id = id;
            Module = module;
            Message = id.GetEnumDescription();
        }

        public Issue_t(IssueId id, string module, string message)
        {
            Id = id;
            Module = module;
            Message = message;
        }

        /// <summary>
        /// Shared by every Issue_t, so replacing it changes the Type only of issues whose Id is
        /// assigned afterwards.
        /// </summary>
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();
    }

    public class CustomIssue_t
    {
        public CustomIssue_t(string id, string module, IssueType type, string message)
        {
            Id = id;
            Module = module;
            Type = type;
            Message = message;
        }

        public string Id { get; set; }

        public string Module { get; set; }

        public IssueType Type { get; protected set; }
        public string Message { get; set; }
    }
}
