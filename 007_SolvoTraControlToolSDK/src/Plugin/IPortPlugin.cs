/*
 * Port-level plugin: it exposes a name, description, type and WPF view, and receives ISDU, blob
 * and port handlers plus an IODD model. It is told its operating and connected state only through
 * write-only setters.
 */
using System.Windows.Controls;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.ControlTool.SDK.Plugin
{
    public interface IPortPlugin
    {
        string Name { get; }
        string Description { get; }
        IPortPluginType PluginType { get; }

        UserControl View { get; }

        bool IsOperating { set; }
        bool IsConnected { set; }
        IIsduHandler IsduHandler { get; set; }
        IBlobHandler BlobHandler { get; set; }
        IPortHandler PortHandler { get; set; }
        IOLinkDeviceDescriptionBase_t IODD { get; set; }

        void Initialize(ILogger messageLogger);
        void Dispose();
    }
}
