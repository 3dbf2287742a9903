using System;
using System.Collections.Generic;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The settings a master plug-in hands to the host to be stored, one <see cref="Setting_t"/> a tab page.
    /// </summary>
    [Serializable]
    public class PluginSetting_t
    {
        public List<Setting_t> Settings { get; } = new List<Setting_t>();
    }
}
