using System.Reflection;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// A module (assembly) the program has loaded, as the about box lists it.
    /// </summary>
    public sealed class AssemblyModule_t
    {
        public string Name { get; }

        public string Version { get; }

        public AssemblyModule_t(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            Name = name.Name;
            Version = name.Version?.ToString() ?? string.Empty;
        }
    }
}
