/*
 * One ISDU access: direction, index and subindex, plus OriginalElement, an INotifyPropertyChanged
 * object kept with it.
 */
using System.ComponentModel;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface IIsduRequest
    {
        IsduDirection Direction { get; }
        byte Subindex { get; }
        ushort Index { get; }
        INotifyPropertyChanged OriginalElement { get; }
    }
}
