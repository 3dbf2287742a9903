/*
 * Exposes one ConnectionPropertiesControl_t value through a read-only property.
 */
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface IConnectionPropertiesUserControl
    {
        ConnectionPropertiesControl_t ConnectionPropertiesControl { get; }
    }
}
