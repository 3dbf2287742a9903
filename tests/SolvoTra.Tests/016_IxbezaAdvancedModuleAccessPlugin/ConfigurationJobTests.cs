using System;
using System.Linq;
using DraroTra;
using GartaroDevice;
using Ixbeza.AdvancedModuleAccessPlugin;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using Xunit;

namespace SolvoTra.Tests.AdvancedModuleAccessPlugin
{
    /// <summary>
    /// The master plug-in's configuration jobs as a host runs them, through PluginMainBase and the Pelnolia driver
    /// against the stand-in's master. Only the "Modes" job runs without WPF: the "Process data mapping" job lives in
    /// the Process Data view model, which draws the stream with WPF brushes, so it is not run here.
    /// </summary>
    public class ConfigurationJobTests : IDisposable
    {
        /// <summary>
        /// Mode ids as the driver numbers them.
        /// </summary>
        private const byte Diagnosis = 4;
        private const byte Commissioning = 6;

        private readonly DeviceServer device = DeviceServer.CreateDefault();
        private readonly PelnoliaEthernetInterface driver = new PelnoliaEthernetInterface();
        private readonly PluginMainBase plugin = new PluginMainBase();
        private readonly RecordingLogger logger = new RecordingLogger();

        public ConfigurationJobTests()
        {
            // The server must be running before the driver connects. The address is built from the
            // port the server reports.
            device.Start(0);
            driver.ConnectionConfiguration = Pelnolia.PelnoliaEthernetInterfaceTests.Settings($"127.0.0.1:{device.Port}:1");
            Assert.Equal(Result_t.SuccessResult, driver.Connect(out _));
            plugin.CommunicationInterface = driver;
            // The logger is static on PluginMainBase, so each test sets its own fresh one here.
            PluginMainBase.ApplicationMessageLogger = logger;
        }

        /// <summary>
        /// The driver disconnects before the server stops.
        /// </summary>
        public void Dispose()
        {
            driver.Disconnect();
            device.Stop();
        }

        /// <summary>
        /// Restores the General settings (the modes the plug-in holds) and goes online, as the host does.
        /// </summary>
        private IConfigurationJob ModesJob(params (string Name, byte Id, bool Enabled)[] modes)
        {
            var general = new Setting_t("General");
            foreach (var (name, id, enabled) in modes)
            {
                general.SubSettings.Add(PluginMainTests.Mode(name, id, enabled));
            }
            var saved = new PluginSetting_t();
            saved.Settings.Add(general);
            plugin.Deserialize(saved);
            // The job appears only after the settings are restored and the plug-in is online.
            plugin.SetConnectionState(true);

            Assert.True(plugin.IsConfigurationRequired);
            // Only the Modes job is offered here, so Single must hold.
            IConfigurationJob job = plugin.GetConfigurationJobs().Single();
            Assert.Equal("Modes", job.Name);
            return job;
        }

        private bool Active(byte mode)
        {
            Assert.Equal(Result_t.SuccessResult, driver.CheckMode(mode, out bool active));
            return active;
        }

        [Fact]
        public void ModesJobWritesTheModesThePluginHoldsToTheMaster()
        {
            // Diagnosis is active beforehand, so the job has to switch it off as well.
            driver.SetMode(Diagnosis);
            IConfigurationJob job = ModesJob(("Commissioning", Commissioning, true), ("Diagnosis", Diagnosis, false));

            Assert.Equal(Result_t.SuccessResult, job.Function());
            Assert.True(Active(Commissioning));
            Assert.False(Active(Diagnosis));
            Assert.False(plugin.IsConfigurationRequired);
            Assert.Empty(logger.Errors);
        }

        [Fact]
        public void ModesJobFailsWithTheMastersRefusal()
        {
            // The master's control object refuses every mode change (SDO abort "data not stored in this state").
            device[1].Register(new OdObject(0x2004, ObjCode.Record)
                .Add(10, Entry.Constant(Datatype.Unsigned32, Value.U32(0)))
                .Add(11, new Entry(Datatype.Unsigned32, null, data => throw new SdoAbortException(SdoError.DataNotStoredState))));
            IConfigurationJob job = ModesJob(("Commissioning", Commissioning, true));

            Assert.Equal(ServiceResult.GeneralError, job.Function().ServiceResult);
            // A single error naming the mode that failed is logged.
            Assert.Contains("Could not configure the mode: Commissioning", logger.Errors.Single());
            // After a failure, configuration is still required.
            Assert.True(plugin.IsConfigurationRequired);
        }

        [Fact]
        public void ModesJobFailsWhenAnEarlierModeFails()
        {
            // The driver knows no mode 0, the later Commissioning succeeds.
            IConfigurationJob job = ModesJob(("Normal", 0, true), ("Commissioning", Commissioning, true));

            // One failed mode makes the whole job fail, even though later modes are still applied.
            Assert.Equal(ServiceResult.GeneralError, job.Function().ServiceResult);
            Assert.True(Active(Commissioning));
            Assert.True(plugin.IsConfigurationRequired);
        }
    }
}
