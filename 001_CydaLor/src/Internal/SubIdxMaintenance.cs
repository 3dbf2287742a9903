/*
 * Sub-index numbers of the maintenance object; mode get, set and clear start at 10.
 */
namespace CydaLor.Internal
{
    // -------
    internal enum SubIdxMaintenance : byte
    {
        MaxSubIdx = 0,
        FactoryReset = 1,
        Locate = 2,
        Reboot = 3,

        ModeGet = 10,
        ModeSet = 11,
        ModeClr = 12,
    }
}
