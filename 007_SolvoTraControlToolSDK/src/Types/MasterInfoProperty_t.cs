using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// A named property of the master identification (name and displayed value).
    /// </summary>
    [Serializable]
    public class MasterInfoProperty_t
    {
        public string Name { get; }
        public string Value { get; }

        public MasterInfoProperty_t(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
