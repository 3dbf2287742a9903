using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using DraroTra;
using Ixbeza.AdvancedModuleAccessPlugin;
using Newtonsoft.Json;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Plugin;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.Shared.Classes;
using SolvoTra.IODDCatalogWpf.Models;
using SolvoTra.IODDCatalogWpf.Views;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Plugins.DataStorage;
using CatalogWindow = SolvoTra.IODDCatalogWpf.Views.MainWindow;
using LogType = SolvoTra.ControlTool.SDK.Enumerations.LogType;

namespace ControlToolHost
{
    /// <summary>
    /// ControlToolHost ip:port:slot [--iodd folder] [--settings file] [--save file] [--checker file]: the Control Tool's part with an
    /// IO-Link master and its plug-ins, on the console. It connects the master through the Pelnolia Ethernet driver (017),
    /// picks the master plug-in whose PluginType matches the master's identification and the port plug-ins whose PluginType
    /// matches each port's device, hands them what the SDK says the host hands them (the communication interface; per port
    /// the ISDU and port handlers and the device's IODD from the folder or the catalog), starts them, runs the master
    /// plug-in's configuration jobs (with the settings restored from --settings), saves its settings (to --save) and
    /// disconnects. The plug-ins are referenced here, as the Control Tool finds them in its plug-in folder.
    /// <para>A plug-in class needs WPF to be loaded (the SDK's plug-ins have a UserControl view). Where WPF is missing (anywhere
    /// but Windows) the master plug-in's logic runs as its PluginMainBase, and each step that needs WPF is skipped with a
    /// line saying so.</para>
    /// </summary>
    public static class Program
    {
        private static readonly ConsoleLogger_t Logger = new ConsoleLogger_t();
        private static string Checker;   // --checker: the IODD checker program the catalog validates its imports with

        [STAThread]
        public static int Main(string[] args)
        {
            if (!ParseArguments(args, out string connection, out string ioddFolder, out string settingsFile, out string saveFile, out Checker))
            {
                Console.Error.WriteLine("usage: ControlToolHost ip:port:slot [--iodd folder] [--settings file] [--save file] [--checker file]");
                return 2;
            }
            var configuration = new PelnoliaEthernetConnectionConfiguration();
            string message = null;
            try
            {
                configuration.Deserialize(connection);
            }
            catch (FormatException ex)
            {
                message = ex.Message;
            }
            if (message != null || !configuration.Validate(out message))
            {
                Console.Error.WriteLine(message);
                return 2;
            }
            Skippable("WPF application (the plug-ins' dispatcher)", CreateWpfApplication);

            var master = new PelnoliaEthernetInterface { ConnectionConfiguration = configuration };
            master.EventOccurred += (port, e) => Console.WriteLine($"  event on port {port}: 0x{e.Code:X4} {e.Type} {e.Mode} from the {e.Source}");
            master.CommunicationLost += () => Console.WriteLine("communication lost");
            Result_t result = master.Connect(out MasterIdentification_t identification);
            Console.WriteLine($"connect {connection}: {Text(result)}");
            if (result != Result_t.SuccessResult)
            {
                return 1;
            }
            if (identification == null)
            {
                Console.WriteLine("the master is in boot mode: no identification, no plug-in");
                master.Disconnect();
                return 1;
            }
            Console.WriteLine($"master: vendor 0x{identification.VendorId:X4}, master id 0x{identification.MasterId:X8}, {identification.NumberOfPorts} ports, "
                + string.Join(", ", identification.AdditionalProperties.Select(p => $"{p.Name} {p.Value}")));

            PluginMainBase masterPlugin = StartMasterPlugin(master, identification, settingsFile);
            List<Action> portPlugins = StartPortPlugins(master, identification, ioddFolder);

            if (masterPlugin != null)
            {
                File.WriteAllText(saveFile, JsonConvert.SerializeObject(masterPlugin.Serialize(), Newtonsoft.Json.Formatting.Indented));
                Console.WriteLine($"master plug-in settings saved to {Path.GetFullPath(saveFile)}");
                Skippable("  offline", () => masterPlugin.SetConnectionState(false));
                masterPlugin.Dispose();
            }
            portPlugins.ForEach(dispose => dispose());
            Console.WriteLine($"disconnect: {Text(master.Disconnect())}");
            return 0;
        }

        /// <summary>
        /// Picks the master plug-in for the master, hands it the communication interface, starts it and runs its
        /// configuration jobs.
        /// </summary>
        /// <returns>The plug-in, or null when none is made for the master.</returns>
        private static PluginMainBase StartMasterPlugin(PelnoliaEthernetInterface master, MasterIdentification_t identification, string settingsFile)
        {
            PluginMainBase plugin = null;
            if (!Skippable("master plug-in PluginMain (016)", () => plugin = CreatePluginMain()))
            {
                plugin = new PluginMainBase();
                Console.WriteLine("  its logic runs as PluginMainBase");
            }
            IMasterPluginType type = plugin.PluginType;
            if (type.VendorId != identification.VendorId || (type.MasterId.HasValue && type.MasterId != identification.MasterId))
            {
                Console.WriteLine($"no master plug-in for vendor 0x{identification.VendorId:X4}, master id 0x{identification.MasterId:X8}");
                plugin.Dispose();
                return null;
            }
            Console.WriteLine($"master plug-in: {plugin.Name} ({plugin.GetType().Name}, vendor 0x{type.VendorId:X4})");
            plugin.FirmwareUpdateFinished += () => Console.WriteLine("  firmware update finished");
            plugin.CommunicationInterface = master;
            if (!Skippable("  Initialize (reads the supported modes through the WPF dispatcher)", () => plugin.Initialize(Logger, identification.NumberOfPorts)))
            {
                PluginMainBase.ApplicationMessageLogger = Logger;
            }
            if (settingsFile != null && File.Exists(settingsFile))
            {
                plugin.Deserialize(JsonConvert.DeserializeObject<PluginSetting_t>(File.ReadAllText(settingsFile)));
                Console.WriteLine($"  settings restored from {settingsFile}");
            }
            else if (settingsFile != null)
            {
                Console.WriteLine($"  no settings at {settingsFile}");
            }
            Skippable("  online (reads the master's configuration)", () => plugin.SetConnectionState(true));

            bool required = false;
            List<IConfigurationJob> jobs = new List<IConfigurationJob>();
            Skippable("  configuration jobs", () =>
            {
                required = plugin.IsConfigurationRequired;
                jobs = required ? plugin.GetConfigurationJobs() : jobs;
            });
            Console.WriteLine(required ? $"  configuration required: {jobs.Count} job(s)" : "  configuration required: no (the master holds the plug-in's configuration)");
            foreach (IConfigurationJob job in jobs)
            {
                Result_t jobResult = null;
                if (Skippable($"  job \"{job.Name}\"", () => jobResult = job.Function()))
                {
                    Console.WriteLine($"  job \"{job.Name}\": {Text(jobResult)}");
                }
            }
            Skippable("  Run (brings the tab pages in line with the master)", plugin.Run);
            return plugin;
        }

        /// <summary>
        /// Reads each port's status and starts the port plug-ins made for its device.
        /// </summary>
        /// <returns>What ends each started plug-in.</returns>
        private static List<Action> StartPortPlugins(PelnoliaEthernetInterface master, MasterIdentification_t identification, string ioddFolder)
        {
            var started = new List<Action>();
            var sharedMutex = new Mutex();
            var iodds = new Dictionary<(ushort, uint), IOLinkDeviceDescription_t>();
            for (byte port = 1; port <= identification.NumberOfPorts; port++)
            {
                Result_t result = master.GetPortStatus(port, out PortStatus_t status, out _);
                if (result != Result_t.SuccessResult)
                {
                    Console.WriteLine($"port {port}: {Text(result)}");
                    continue;
                }
                if (status.PortStatus != StatusInfo.Operate && status.PortStatus != StatusInfo.Preoperate)
                {
                    Console.WriteLine($"port {port}: {status.PortStatus}");
                    continue;
                }
                Console.WriteLine($"port {port}: {status.PortStatus}, vendor {status.VendorId}, device 0x{status.DeviceId:X6}");
                var key = (status.VendorId, status.DeviceId);
                if (!iodds.TryGetValue(key, out IOLinkDeviceDescription_t iodd))
                {
                    iodds[key] = iodd = FindIodd(ioddFolder, status.VendorId, status.DeviceId);
                }
                Console.WriteLine("  IODD: " + (iodd != null ? $"{Path.GetFileName(iodd.IoddLocation)} ({iodd.DeviceIdentity.DeviceName?.Value})" : "none"));

                var isdu = new IsduHandler_t(port, master, sharedMutex) { IoddModel = iodd };
                var portHandler = new PortHandler_t(port, master);
                Skippable("  port plug-in DataStoragePlugin_t (015)", () =>
                {
                    Action dispose = StartPortPlugin(CreateDataStoragePlugin(), status, isdu, portHandler, iodd);
                    if (dispose != null)
                    {
                        started.Add(dispose);
                    }
                });
            }
            return started;
        }

        /// <summary>
        /// Hands a port plug-in made for the port's device what the host hands it, and starts it.
        /// </summary>
        /// <returns>What ends the plug-in, or null when it is not made for the device.</returns>
        private static Action StartPortPlugin(IPortPlugin plugin, PortStatus_t status, IIsduHandler isdu, IPortHandler portHandler, IOLinkDeviceDescriptionBase_t iodd)
        {
            IPortPluginType type = plugin.PluginType;
            if (type.VendorId != 0 && (type.VendorId != status.VendorId || (type.DeviceId.HasValue && type.DeviceId != status.DeviceId)))
            {
                plugin.Dispose();
                return null;
            }
            plugin.IsduHandler = isdu;
            plugin.PortHandler = portHandler;
            plugin.IODD = iodd;
            plugin.Initialize(Logger);
            plugin.IsConnected = true;
            plugin.IsOperating = status.PortStatus == StatusInfo.Operate;
            Console.WriteLine($"  port plug-in {plugin.Name}: ISDU and port handlers{(iodd != null ? " and the IODD" : string.Empty)} handed over, started");
            return plugin.Dispose;
        }

        /// <summary>
        /// The device's IODD: the file in the folder whose device identity names the vendor and device id, else the one the
        /// catalog gives; parsed with the shipped standard definitions.
        /// </summary>
        private static IOLinkDeviceDescription_t FindIodd(string folder, ushort vendorId, uint deviceId)
        {
            string path = folder == null ? null : Directory.EnumerateFiles(folder, "*.xml").OrderBy(f => f).FirstOrDefault(f => Describes(f, vendorId, deviceId));
            path = path ?? IoddFromCatalog(vendorId, deviceId);
            if (path == null)
            {
                return null;
            }
            if (!IODDHandler_t.IsStandardDefinitionsLoaded())
            {
                var standard = new Settings_t();   // the shipped standard definitions beside the assemblies
                IODDHandler_t.ParseStandardDefinition(standard.StandardDefinitionsV11Path, standard.StandardDefinitionsV101Path, standard.StandardUnitDefinitionsV11Path);
            }
            IOLinkDeviceDescription_t iodd = IODDHandler_t.Parse(path, out string error);
            if (iodd == null)
            {
                Console.WriteLine($"  {Path.GetFileName(path)}: {error}");
            }
            return iodd;
        }

        /// <summary>
        /// True when the file is an IODD whose device identity has the vendor id and the device id (or lists it among its
        /// additional device ids).
        /// </summary>
        private static bool Describes(string path, ushort vendorId, uint deviceId)
        {
            try
            {
                using (XmlReader reader = XmlReader.Create(path))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "DeviceIdentity")
                        {
                            string[] deviceIds = (reader.GetAttribute("deviceId") + " " + reader.GetAttribute("additionalDeviceIds")).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                            return reader.GetAttribute("vendorId") == vendorId.ToString() && deviceIds.Contains(deviceId.ToString());
                        }
                    }
                }
            }
            catch (XmlException)
            {
            }
            return false;
        }

        /// <summary>
        /// The IODD catalog's part (010): set its settings, show it and ask it for the IODD of the connected device.
        /// The catalog is a WPF window: off Windows this is skipped.
        /// </summary>
        /// <returns>The path of the device's IODD, or null.</returns>
        private static string IoddFromCatalog(ushort vendorId, uint deviceId)
        {
            if (!OperatingSystem.IsWindows())
            {
                Console.WriteLine($"  catalog (010) for vendor {vendorId}, device 0x{deviceId:X6}: skipped, its window needs WPF (Windows only)");
                return null;
            }
            string path = null;
            Skippable($"  catalog (010) for vendor {vendorId}, device 0x{deviceId:X6}", () => path = CatalogLookup(vendorId, deviceId));
            return path;
        }

        /// <summary>
        /// Asks the catalog for the device's IODD; where it has none, shows it with the device's ids in the IODDfinder
        /// search, so that the user imports or selects one.
        /// </summary>
        private static string CatalogLookup(ushort vendorId, uint deviceId)
        {
            CatalogWindow.Settings = new Settings_t   // the catalog in the user's local application data, IODDs validated with the checker
            {
                IoddCheckerV101Path = Checker, IoddCheckerV11Path = Checker, IoddCheckerV113Path = Checker,
            };
            var catalog = new CatalogWindow(TabPages.DevicesTab | TabPages.IoddFinderTab);
            IODD_t iodd = catalog.GetIODD(vendorId, deviceId, null);
            if (iodd == null)
            {
                catalog.SetDeviceInfo(vendorId, deviceId, null, IODDVersion.V11);
                catalog.ShowDialog();
                if (catalog.DevicesUserControl.ClosedByIODDSelection)
                {
                    return catalog.DevicesUserControl.SelectedIodd?.IoddLocation;
                }
            }
            string path = iodd?.Iodd?.IoddLocation;
            Console.WriteLine($"  catalog (010): {path ?? "no IODD selected"}");
            return path;
        }

        // The plug-in classes and WPF are touched only in the methods below and always through Skippable: where WPF is
        // missing, loading them fails when the method is compiled, which is when it is called.

        private static PluginMainBase CreatePluginMain()
        {
            return new PluginMain();
        }

        private static IPortPlugin CreateDataStoragePlugin()
        {
            return new DataStoragePlugin_t();
        }

        /// <summary>
        /// The plug-ins' view models use the WPF dispatcher of the application, which a console program creates itself.
        /// </summary>
        private static void CreateWpfApplication()
        {
            if (System.Windows.Application.Current == null)
            {
                new System.Windows.Application();
            }
        }

        /// <summary>
        /// Runs a step; when it needs WPF and WPF is missing, says that the step is skipped.
        /// </summary>
        /// <returns>True when the step ran.</returns>
        private static bool Skippable(string step, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is TypeLoadException)
            {
                string missing = ex is FileNotFoundException notFound && notFound.FileName != null ? notFound.FileName.Split(',')[0] : ex.Message;
                Console.WriteLine($"{step}: skipped, needs WPF ({missing} cannot be loaded)");
                return false;
            }
        }

        private static string Text(Result_t result)
        {
            return result.ServiceResult + (string.IsNullOrEmpty(result.ErrorMessage) ? string.Empty : ": " + result.ErrorMessage);
        }

        private static bool ParseArguments(string[] args, out string connection, out string ioddFolder, out string settingsFile, out string saveFile, out string checker)
        {
            connection = ioddFolder = settingsFile = null;
            checker = string.Empty;
            saveFile = Path.Combine(Path.GetTempPath(), "ControlToolHost.settings.json");
            for (int i = 0; i < args.Length; i++)
            {
                string option = args[i];
                if (option.StartsWith("--") && i + 1 < args.Length)
                {
                    string value = args[++i];
                    switch (option)
                    {
                        case "--iodd": ioddFolder = value; break;
                        case "--settings": settingsFile = value; break;
                        case "--save": saveFile = value; break;
                        case "--checker": checker = Path.GetFullPath(value); break;
                        default: return false;
                    }
                }
                else if (connection == null && !option.StartsWith("--"))
                {
                    connection = option;
                }
                else
                {
                    return false;
                }
            }
            return connection != null;
        }

        /// <summary>
        /// The host's logger, which the plug-ins report to: one line a message.
        /// </summary>
        private sealed class ConsoleLogger_t : SolvoTra.ControlTool.SDK.Interfaces.ILogger
        {
            public void Log(LogType logType, string message)
            {
                Console.WriteLine($"  [{logType}] {message.TrimEnd()}");
            }

            public void LogError(string message)
            {
                Log(LogType.Error, message);
            }

            public void LogWarning(string message)
            {
                Log(LogType.Warning, message);
            }

            public void LogNotification(string message)
            {
                Log(LogType.Notification, message);
            }
        }
    }
}
