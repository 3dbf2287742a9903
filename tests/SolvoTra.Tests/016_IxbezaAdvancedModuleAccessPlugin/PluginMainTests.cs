/*
 * Checks that plug-in settings survive Deserialize and Serialize twice over, with a General
 * setting holding two Mode sub-settings and a ProcessData setting holding two attributes. Settings
 * are compared by flattening them to text, so names, attribute order, values and sub-setting order
 * must all match.
 */
using System.Linq;
using Ixbeza.AdvancedModuleAccessPlugin;
using SolvoTra.ControlTool.SDK.Types;
using Xunit;

namespace SolvoTra.Tests.AdvancedModuleAccessPlugin
{
    public class PluginMainTests
    {
        [Fact]
        public void SettingsSurviveSerializeAndDeserialize()
        {
            var saved = new PluginSetting_t();
            var general = new Setting_t("General");
            general.SubSettings.Add(Mode("Diagnosis", 3, true));
            general.SubSettings.Add(Mode("Debug", 4, false));
            saved.Settings.Add(general);
            var processData = new Setting_t("ProcessData");
            processData.Attributes.Add(new Attribute_t("pqi", "True"));
            processData.Attributes.Add(new Attribute_t("toggleBitInterval", "250"));
            saved.Settings.Add(processData);

            var first = new PluginMainBase();
            first.Deserialize(saved);
            var second = new PluginMainBase();
            // A second instance reads the first one's output, so values must survive through a
            // serialized form, not only in one instance.
            second.Deserialize(first.Serialize());

            Assert.Equal(Flatten(saved), Flatten(second.Serialize()));
        }

        /// <summary>
        /// Also used by ConfigurationJobTests. bool.ToString gives "True" or "False", so
        /// Mode("Debug", 4, false) has attributes name=Debug, modeId=4, enabled=False.
        /// </summary>
        internal static Setting_t Mode(string name, byte id, bool enabled)
        {
            var mode = new Setting_t("Mode");
            mode.Attributes.Add(new Attribute_t("name", name));
            mode.Attributes.Add(new Attribute_t("modeId", id.ToString()));
            mode.Attributes.Add(new Attribute_t("enabled", enabled.ToString()));
            return mode;
        }

        private static string Flatten(PluginSetting_t settings)
        {
            return string.Join("|", settings.Settings.Select(Flatten));
        }

        private static string Flatten(Setting_t setting)
        {
            // Mode("Debug", 4, false) flattens to "Mode(name=Debug,modeId=4,enabled=False)[]";
            // nested settings appear inside the brackets joined by ";".
            return setting.Name + "(" + string.Join(",", setting.Attributes.Select(a => a.Name + "=" + a.Value)) + ")["
                + string.Join(";", setting.SubSettings.Select(Flatten)) + "]";
        }
    }
}
