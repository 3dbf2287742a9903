/*
 * Supplies the SDK with a properties control: one Ethernet control is created per instance, and
 * every read returns that same control.
 */
namespace DraroTra
{
    public class PelnoliaConnectionProperties : SolvoTra.ControlTool.SDK.Communication.IConnectionPropertiesUserControl
    {
        public SolvoTra.ControlTool.SDK.Types.ConnectionPropertiesControl_t ConnectionPropertiesControl { get { return _connectionConfigurationView; } }
        private readonly PelnoliaEthernetPropertiesControl _connectionConfigurationView = new PelnoliaEthernetPropertiesControl();
    }
}
