using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace DraroTra
{
    /// <summary>
    /// Interaction logic for PelnoliaEthernetPropertiesControl.xaml
    /// </summary>
    public partial class PelnoliaEthernetPropertiesControl : PelnoliaConnectionPropertiesControl
    {
        #region Public properties

        /// <summary>
        /// IP address text from the GUI or to the GUI of the PelnoliaEthernetPropertiesControl class.
        /// </summary>
        public string IpAddressText
        {
            get
            {
                // Returned exactly as typed; the address is not checked here.
                return txtIpAddress.Text;
            }

            set
            {
                txtIpAddress.Text = value;
            }
        }

        /// <summary>
        /// Slot text from the GUI or to the GUI of the PelnoliaEthernetPropertiesControl class.
        /// </summary>
        public string SlotText
        {
            get
            {
                return txtSlot.Text;
            }

            set
            {
                txtSlot.Text = value;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PelnoliaEthernetPropertiesControl"/> class.
        /// </summary>
        public PelnoliaEthernetPropertiesControl()
        {
            // Runs before the first trace line below, so whatever it sets up is in place for the
            // creation message.
            PelnoliaEthernetInterface.InitTrace();

            // The hash is written as 8 hex digits, so creation and the later Get/Set calls on the
            // same instance can be matched in the trace.
            System.Diagnostics.Trace.WriteLine(string.Format("Create {0} {1:X8}", this, this.GetHashCode()));

            // Must run before IpAddressText or SlotText are used, because txtIpAddress and txtSlot
            // are created by it.
            this.InitializeComponent();
        }

        #region Overrides
        /// <summary>
        /// Gets the connection properties as an oject implementing the IConnectionConfiguration interface.
        /// </summary>
        /// <returns></returns>
        public override SolvoTra.ControlTool.SDK.Communication.IConnectionConfiguration GetConnectionProperties()
        {
            System.Diagnostics.Trace.WriteLine(string.Format("{0}.GetConnectionProperties {1:X8}", this, this.GetHashCode()));
            // IpPort always holds the fixed text "16717". It is never read from the GUI, and
            // SetConnectionProperties does not restore it.
            PelnoliaEthernetConnectionConfiguration cfg = new PelnoliaEthernetConnectionConfiguration
            {
                IpAddress = this.IpAddressText,
                IpPort = string.Format("{0}", 16717),
                Slot = this.SlotText
            };
            System.Diagnostics.Trace.WriteLine(string.Format("{0}.GetConnectionProperties cfg {1:X8}", this, cfg.GetHashCode()));
            return cfg;
        }

        /// <summary>
        /// Sets the connection properties.
        /// The connection properties are stored in an object which implements the IConnectionConfiguration interface.
        /// </summary>
        /// <param name="connectionConfiguration"></param>
        public override void SetConnectionProperties(SolvoTra.ControlTool.SDK.Communication.IConnectionConfiguration connectionConfiguration)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("{0}.SetConnectionProperties {1:X8} connectionConfiguration {2:X8}", this, this.GetHashCode(), connectionConfiguration.GetHashCode()));
            // Any other configuration type gives null here, and then both text fields keep their
            // current contents.
            PelnoliaEthernetConnectionConfiguration castedConfiguration = connectionConfiguration as PelnoliaEthernetConnectionConfiguration;
            if (castedConfiguration != null)
            {
                this.IpAddressText = castedConfiguration.IpAddress;
                this.SlotText= castedConfiguration.Slot;
            }
        }
        #endregion
    }
}
