/*
 * Empty subclass of the SDK properties-control type, used as the Ethernet control's base.
 */
namespace DraroTra
{
    public class PelnoliaConnectionPropertiesControl : SolvoTra.ControlTool.SDK.Types.ConnectionPropertiesControl_t
    {
    }
}
