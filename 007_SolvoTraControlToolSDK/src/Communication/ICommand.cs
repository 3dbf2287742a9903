namespace SolvoTra.ControlTool.SDK
{
    /// <summary>
    /// A command that <see cref="Communication.IUnifiedCommunication.TransferData(ICommand, out IAnswer)"/> sends to the master.
    /// It stands in the SDK's root namespace so that it does not clash with System.Windows.Input.ICommand
    /// in a plug-in that imports the SDK namespaces beside WPF.
    /// </summary>
    public interface ICommand
    {
    }
}
