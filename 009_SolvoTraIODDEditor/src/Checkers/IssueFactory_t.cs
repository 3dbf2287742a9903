/*
 * Builds an Issue_t through its object initializer, so the Id setter resolves its severity.
 */
namespace SolvoTra.IODD_Editor.Checkers
{
    public static class IssueFactory_t
    {
        public static Issue_t CreateIssue(IssueId id, string module, string message)
        {
            return new Issue_t {Id=id, Module=module, Message=message};
        }
    }
}
