/*
 * Names the services a master can offer, as listed through GetSupportedServices. Values are
 * implicit, counting from 0 in declared order. Reordering or inserting a member therefore changes
 * every later number and any integer already stored.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum Service
    {
        SetPowerMode,
        GetPowerState,
        GetPortStatus,
        GetPortConfiguration,
        SetPortConfiguration,
        ReadParameter,
        WriteParameter,
        GetProcessData,
        SetProcessDataOutput,
        GetCQInput,
        GetCQOutput,
        SetCQOutput,
        GetIQInput,
        GetIQOutput,
        SetIQOutput,
        GetDataStorage,
        SetDataStorage,
        GetEvents,
        BatchRead,
        BatchWrite,
        TransferData,
        GetProcessDataInput,
        Validation,
        SendCmd,
        ReadRAData,
        SubscribeEvent,
        UnsubscribeEvent,
        GetCycleQualityIndicator,
        SetAutostart,
        GetMasterIdentification
    }
}
