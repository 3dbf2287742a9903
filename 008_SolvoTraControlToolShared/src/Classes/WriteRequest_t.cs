/*
 * Holds the index, subindex and payload of one ISDU write, taken either directly or from a
 * view-model element. The numeric constructors all end in the three-argument one, which rejects a
 * null payload. The element constructor takes the payload from the element. When the parameter's
 * access rights equal SubidexAccessDenied, it switches to subindex 0 and, for record and array
 * items, replaces the payload with the raw value of the whole variable. IsduHandler_t casts every
 * write-direction request to this class to get Data.
 */
using System;
using System.ComponentModel;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.Shared.ViewModels;

namespace SolvoTra.ControlTool.Shared.Classes
{
    /// <summary>
    /// A container class to keep all relevant data for an ISDU write request.
    /// </summary>
    /// <seealso cref="IIsduRequest" />
    [Serializable()]
    public class WriteRequest_t : IIsduRequest
    {
        #region ### Properties ###
        /// <summary>
        /// Returned as stored, not copied.
        /// </summary>
        public byte[] Data { get; }
        public IsduDirection Direction { get; }
        public byte Subindex { get; }
        public ushort Index { get; }
        public INotifyPropertyChanged OriginalElement { get; }
        #endregion

        #region ### Constructors ###

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteRequest_t"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="subindex">The subindex.</param>
        /// <param name="data">The actual data bytes.</param>
        public WriteRequest_t(ushort index, byte subindex, byte data) : this(index, subindex, new byte[] { data })
        {

        }

        /// <summary>
        /// Subindex 0 addresses the whole parameter at the index.
        /// </summary>
        public WriteRequest_t(ushort index, byte[] data) : this(index, 0x00, data)
        {

        }

        public WriteRequest_t(ushort index, byte data) : this(index, 0x00, new byte[] { data })
        {

        }

        /// <summary>
        /// Every numeric constructor ends here, so only this constructor rejects a null payload.
        /// </summary>
        public WriteRequest_t(ushort index, byte subindex, byte[] data)
        {
            Direction = IsduDirection.Write;
            Index = index;
            Subindex = subindex;
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        /// <summary>
        /// OriginalElement is set only here; the numeric constructors leave it null.
        /// </summary>
        public WriteRequest_t(ElementBase_t element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            Direction = IsduDirection.Write;
            Index = element.GetIndex();
            // Set first and possibly replaced below when the whole record or array must be
            // written.
            Data = element.GetData();
            OriginalElement = element;

            if (element is ParameterElement_t pParam)
            {
                // Subindex access is not allowed, so the write targets subindex 0 and must carry
                // the full raw value of the record or array rather than the element's own data.
                if (pParam.ParameterBase.GetAccessRights() == IOLink.IODD.Types.Access.SubidexAccessDenied) //complex datatype fix according to iolink spec
                {
                    Subindex = 0x00;
                    if (pParam.ParameterBase is IOLink.IODD.Models.RecordItemModel_t recItem)
                    {
                        Data = recItem.GetRawVariableValue();
                    }
                    else if (pParam.ParameterBase is IOLink.IODD.Models.ArrayItemModel_t arrItem)
                    {
                        // Other parameter types with denied subindex access keep the element's
                        // data at subindex 0.
                        Data = arrItem.GetRawVariableValue();
                    }
                }
                else
                {
                    Subindex = element.GetSubindex();
                }
            }
            else
            {
                Subindex = element.GetSubindex();
            }
        }
        #endregion

        /// <summary>
        /// Data is rendered by Helper.ByteArrayToString, for example "0xA, 0xFF".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Write Request:\nIndex: 0x{0} ({1})\nSubindex: 0x{2} ({3})\nData: {4}",
                                                                                            Index.ToString("X"),
                                                                                            Index.ToString(),
                                                                                            Subindex.ToString("X"),
                                                                                            Subindex.ToString(),
                                                                                            Helper.ByteArrayToString(Data));
        }
    }
}
