using System;
using SolvoTra.IOLink.IODD.Models;

namespace SolvoTra.ControlTool.Shared.ViewModels
{
    /// <summary>
    /// View model of a device parameter described in the IODD (a variable, a record item or an array item)
    /// that is read from and written to the device by ISDU.
    /// </summary>
    /// <seealso cref="ElementBase_t" />
    [Serializable]
    public class ParameterElement_t : ElementBase_t
    {
        /// <summary>
        /// Gets the IODD model of the parameter.
        /// </summary>
        public AbstractParameterBase_t ParameterBase { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterElement_t"/> class.
        /// </summary>
        /// <param name="parameterBase">The IODD model of the parameter.</param>
        public ParameterElement_t(AbstractParameterBase_t parameterBase)
        {
            ParameterBase = parameterBase ?? throw new ArgumentNullException(nameof(parameterBase));
        }

        /// <summary>
        /// Gets the index of the variable the parameter belongs to.
        /// </summary>
        public override ushort GetIndex()
        {
            switch (ParameterBase)
            {
                case VariableModel_t variable: return variable.Index;
                case RecordItemModel_t recordItem: return recordItem.Index;
                case ArrayItemModel_t arrayItem: return arrayItem.Index;
                default: throw NotAccessible();
            }
        }

        /// <summary>
        /// Gets the subindex of the parameter (0 for a whole variable).
        /// </summary>
        public override byte GetSubindex()
        {
            switch (ParameterBase)
            {
                case VariableModel_t variable: return variable.Subindex;
                case RecordItemModel_t recordItem: return recordItem.Subindex;
                case ArrayItemModel_t arrayItem: return arrayItem.Subindex;
                default: throw NotAccessible();
            }
        }

        /// <summary>
        /// Gets the raw value of the parameter as sent to the device.
        /// </summary>
        public override byte[] GetData()
        {
            switch (ParameterBase)
            {
                case VariableModel_t variable: return variable.GetRawValue();
                case RecordItemModel_t recordItem: return recordItem.GetRawValue();
                case ArrayItemModel_t arrayItem: return arrayItem.GetRawValue();
                default: throw NotAccessible();
            }
        }

        private NotSupportedException NotAccessible()
        {
            return new NotSupportedException(string.Format("The parameter '{0}' ({1}) is not accessed by ISDU.", ParameterBase.GetName(), ParameterBase.GetType().Name));
        }
    }
}
