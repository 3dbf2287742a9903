using System;
using System.Collections.Generic;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// A named setting of a plug-in with its attributes and sub settings.
    /// </summary>
    [Serializable]
    public class Setting_t
    {
        public string Name { get; }
        public List<Attribute_t> Attributes { get; } = new List<Attribute_t>();
        public List<Setting_t> SubSettings { get; } = new List<Setting_t>();

        public Setting_t(string name)
        {
            Name = name;
        }
    }
}
