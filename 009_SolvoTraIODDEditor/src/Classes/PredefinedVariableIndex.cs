namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Indexes of the standard variables the rules refer to (IO-Link specification, direct parameter page and predefined indexes).
    /// </summary>
    public static class PredefinedVariableIndex
    {
        public const ushort V_SystemCommand = 0x0002;
        public const ushort V_DeviceAccessLocks = 0x000C;
        public const ushort V_ProcessDataInput = 0x0028;
    }
}
