namespace SolvoTra.ControlTool.SDK
{
    /// <summary>
    /// The master's answer to an <see cref="ICommand"/> sent by
    /// <see cref="Communication.IUnifiedCommunication.TransferData(ICommand, out IAnswer)"/>.
    /// </summary>
    public interface IAnswer
    {
    }
}
