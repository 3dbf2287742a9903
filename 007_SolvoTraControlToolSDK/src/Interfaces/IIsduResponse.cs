/*
 * Links back to its request and carries data, error codes, a message and success and finished
 * flags.
 */
namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface IIsduResponse
    {
        IIsduRequest IsduRequest { get; }
        byte ErrorCode { get; }
        byte[] Data { get; }
        byte AdditionalErrorCode { get; }
        string ErrorMessage { get; }
        bool IsSuccess { get; }
        bool IsRequestFinished { get; }
    }
}
