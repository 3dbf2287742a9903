/*
 * A view-model type for a standard variable reference that passes the reference to its base class
 * and adds no behavior of its own.
 */
namespace SolvoTra.IODD_Editor.ViewModels
{
    using System;

    using SolvoTra.IOLink.IODD.Types;

    [Serializable]
    public class OffsetTimeViewModel_t : StandardVariableViewModel_t
    {
        #region Construction

        public OffsetTimeViewModel_t(StdVariableRef_t stdVariable) : base (stdVariable)
        {

        }

        #endregion Construction

    }
}
