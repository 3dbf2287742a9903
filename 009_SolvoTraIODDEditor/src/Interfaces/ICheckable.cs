/*
 * Internal contract for objects that expose a TypeChanged event carrying CheckerEventArgs.
 */
using System.Runtime.CompilerServices;

namespace SolvoTra.IODD_Editor.Interfaces
{
    internal interface ICheckable
    {
        event System.EventHandler<CheckerEventArgs> TypeChanged;
    }
}
