/*
 * Parameterless signature of IMasterPlugin's FirmwareUpdateFinished event.
 */
namespace SolvoTra.ControlTool.SDK.Types
{
    public delegate void OnFirmwareUpdateFinished();
}
