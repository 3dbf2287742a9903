/*
 * A named step whose Function, when invoked, returns a Result_t.
 */
using System;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface IConfigurationJob
    {
        string Name { get; }
        Func<Result_t> Function { get; }
    }
}
