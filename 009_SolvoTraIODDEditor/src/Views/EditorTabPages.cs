/*
 * Identifies the editor's tab pages. The type is backed by byte, and the members are numbered 0
 * for DeviceInfo through 10 for TestConfig in declaration order.
 */
namespace SolvoTra.IODD_Editor.Views
{
    public enum EditorTabPages : byte
    {
        DeviceInfo,
        DeviceFeatures,
        Communication,
        Events,
        Errors,
        DataTypes,
        Variables,
        ProcessData,
        UserInterface,
        Languages,
        TestConfig
    }
}
