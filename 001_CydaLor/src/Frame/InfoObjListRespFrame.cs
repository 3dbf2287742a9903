/*
 * Reply that lists object indices, read as consecutive 16-bit values until the data runs out,
 * together with the parser that builds it.
 */
using System.Collections.Generic;
using System.IO;
using System.Collections.Immutable;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class InfoObjListRespFrame : InfoFrame
    {
        /// <summary>
        /// read-only member for public access
        /// </summary>
        public ImmutableList<ushort> ObjectList => _objList.ToImmutableList<ushort>();
        /// <summary>
        /// private backing list to create ImmutableList
        /// </summary>
        private readonly List<ushort> _objList = new List<ushort>();

        /// <summary>
        /// As in the other info responses, the parsed protocol is not kept; the base builds a fresh
        /// one with Response set.
        /// </summary>
        public InfoObjListRespFrame(byte subModuleId, GartaroProtocol prot, InfoService infoSvc) : base(subModuleId,
            infoSvc, true)
        {
        }

        internal static GartaroFrame ParseObjListRespFrame(byte subModId, GartaroProtocol prot, InfoService infoSvc,
            in GartaroFrameReader frameReader)
        {
            // With the error flag set, the payload is only a 32-bit error code, and no frame is
            // built.
            if (prot.Error)
            {
                var errorCode = (GartaroErrorCode) frameReader.ReadUInt32();
                throw new InfoErrorException(infoSvc, errorCode);
            }

            var objListRespFrame = new InfoObjListRespFrame(subModId, prot, infoSvc);

            try
            {
                // The loop ends only through an exception; e.g. four payload bytes give two
                // indices, and then the next read hits the end.
                while (true)
                {
                    var objIdx = frameReader.ReadUInt16();
                    objListRespFrame._objList.Add(objIdx);
                }
            }
            catch (EndOfStreamException)
            {
            }
            catch (GartaroException)
            {
            }

            // Running out of data and a GartaroException from the reader both end the list without
            // error, so an empty payload yields an empty list.
            return objListRespFrame;
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();
            frame.Write((byte) InfoService.INFO_OBJLIST);
            foreach (var objIdx in _objList)
            {
                frame.Write(objIdx);
            }

            return frame;
        }
    }
}
