/*
 * Holds the index and subindex of one ISDU read. They are taken either directly or from a
 * view-model element. For elements whose IODD access rights equal SubidexAccessDenied, the
 * subindex is forced to 0 so the whole parameter is read at once. Only the element constructor
 * records OriginalElement. Requests built from raw numbers leave it null, so responses to them
 * have no ElementBase.
 */
using System;
using System.ComponentModel;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.Shared.ViewModels;

namespace SolvoTra.ControlTool.Shared.Classes
{
    /// <summary>
    /// A container class to keep all relevant data for an ISDU read request.
    /// </summary>
    /// <seealso cref="IIsduRequest" />
    [Serializable()]
    public class ReadRequest_t : IIsduRequest
    {
        #region ### Properties ###
        public IsduDirection Direction { get; }
        public byte Subindex { get; }
        public ushort Index { get; }
        public INotifyPropertyChanged OriginalElement { get; }
        #endregion

        #region ### Constructors ###
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadRequest_t"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public ReadRequest_t(ElementBase_t element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            Direction = IsduDirection.Read;
            Index = element.GetIndex();
            OriginalElement = element;

            if (element is ParameterElement_t pParam)
            {
                // The whole parameter is addressed at subindex 0 instead of the element's own
                // subindex.
                Subindex = pParam.ParameterBase.GetAccessRights() == IOLink.IODD.Types.Access.SubidexAccessDenied ? (byte)0x00 : element.GetSubindex();
            }
            else
            {
                Subindex = element.GetSubindex();
            }
        }

        /// <summary>
        /// OriginalElement stays null on this path.
        /// </summary>
        public ReadRequest_t(ushort index, byte subindex)
        {
            Direction = IsduDirection.Read;
            Index = index;
            Subindex = subindex;
        }

        /// <summary>
        /// Subindex 0 addresses the whole parameter at the index.
        /// </summary>
        public ReadRequest_t(ushort index) : this(index, 0x00)
        {

        }
        #endregion

        /// <summary>
        /// Index and subindex are shown in unpadded hex and decimal, one per line.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Read Request:\nIndex: 0x{0} ({1})\nSubindex: 0x{2} ({3})",
                                                Index.ToString("X"),
                                                Index.ToString(),
                                                Subindex.ToString("X"),
                                                Subindex.ToString());
        }
    }
}
