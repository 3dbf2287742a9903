using System.Windows.Controls;
using SolvoTra.ControlTool.SDK.Communication;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The view in which the user enters the connection properties of a communication interface.
    /// A communication interface derives its own view from it and overrides both methods.
    /// </summary>
    public class ConnectionPropertiesControl_t : UserControl
    {
        /// <summary>
        /// Gets the connection properties entered in the view (null when the view has none).
        /// </summary>
        public virtual IConnectionConfiguration GetConnectionProperties()
        {
            return null;
        }

        /// <summary>
        /// Shows the given connection properties in the view.
        /// </summary>
        public virtual void SetConnectionProperties(IConnectionConfiguration connectionConfiguration)
        {
        }
    }
}
