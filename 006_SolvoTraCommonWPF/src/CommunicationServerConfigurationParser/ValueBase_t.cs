/*
 * Empty common base that lets the factory return enum, special and range values as one type.
 */
using System;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    [Serializable]
    public abstract class ValueBase_t
    {
    }
}
