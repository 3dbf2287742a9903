using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// A named value of a <see cref="Setting_t"/>.
    /// </summary>
    [Serializable]
    public class Attribute_t
    {
        public string Name { get; }
        public string Value { get; }

        public Attribute_t(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
