/*
 * Base of every frame on the wire and the single entry point for parsing received bytes. Each
 * frame starts with a submodule id byte and one protocol byte; subclasses override ToByte, call
 * the base first and append their own fields, so the header always comes first. ParseGartaroFrame
 * reads the header, dispatches on the protocol's service to the static parser of the matching
 * subclass, and turns a premature end of data into MalformedFrameException. Static helpers map
 * error codes and service enums to text for exception messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal abstract class GartaroFrame
    {
        /// <summary>
        /// Protocol flags and service; parsers may change this object in place, e.g. by clearing
        /// Response on a busy reply.
        /// </summary>
        protected internal GartaroProtocol Prot { get; set; }
        protected internal byte SubModuleID { get; set; }

        /// <summary>
        /// Default frame: submodule 0, SDO read request.
        /// </summary>
        protected GartaroFrame() : this(0, SdoService.SVC_READ, false)
        {
        }

        protected GartaroFrame(byte subModuleId, SdoService service, bool response) : this(subModuleId,
            new GartaroProtocol(service, response))
        {
        }

        protected GartaroFrame(byte subModuleId, GartaroProtocol prot)
        {
            Prot = prot;
            SubModuleID = subModuleId;
        }

        /// <summary>
        /// Writes the two header bytes into a new writer and returns it, so overrides can append
        /// their fields after them.
        /// </summary>
        internal virtual GartaroFrameWriter ToByte()
        {
            var frame = new GartaroFrameWriter();
            frame.Write(SubModuleID);
            frame.Write(Prot.ToByte());

            return frame;
        }

        /// <summary>
        /// Serializes via ToByte and copies out as many bytes as the writer's stream position
        /// shows, so it relies on that position sitting at the end of the written data; a bare
        /// header yields 2 bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            var buffer = ToByte();
            var length = (int) buffer.BaseStream.Position;
            var retBuffer = new byte[length];

            buffer.BaseStream.Position = 0;
            buffer.BaseStream.Read(retBuffer, 0, length);

            return retBuffer;
        }

        /// <summary>
        /// Parses from a MemoryStream over the whole buffer; an empty or one-byte buffer fails in
        /// the header reads and ends as MalformedFrameException.
        /// </summary>
        public static GartaroFrame ParseGartaroFrame(in byte[] frameBuffer)
        {
            var frameReader = new GartaroFrameReader(new MemoryStream(frameBuffer));

            try
            {
                var subModId = frameReader.ReadByte();
                var protValue = frameReader.ReadByte();
                // Wrapped in an array because the parsing constructor of GartaroProtocol takes
                // bytes and checks their count.
                var protBytes = new byte[] {protValue};
                var prot = new GartaroProtocol(protBytes);

                switch (prot.Service)
                {
                    case SdoService.SVC_INFO:
                        return InfoFrame.ParseInfoHeader(subModId, prot, frameReader);
                    case SdoService.SVC_READ:
                        return SdoFrame.ParseSdoHeader(subModId, prot, frameReader);
                    case SdoService.SVC_WRITE:
                        return SdoFrame.ParseSdoHeader(subModId, prot, frameReader);
                    case SdoService.SVC_DISCOVER:
                        // Discovery requests carry nothing after the header, so only responses are
                        // read further.
                        if (prot.Response) return DiscoveryRespFrame.ParseDiscoveryRespFrame(subModId, prot, frameReader);
                        return new DiscoveryReqFrame(subModId, prot);
                    default:
                        // A service value outside the four handled ones cannot be parsed.
                        throw new MalformedFrameException();
                }
            }
            catch (EndOfStreamException)
            {
                // Any read past the end, here or in a sub-parser, becomes MalformedFrameException;
                // error exceptions raised by sub-parsers pass through unchanged.
                throw new MalformedFrameException("Malformed GartaroFrame");
            }
        }

        /// <summary>
        /// Builds the lookup table on each call and returns the text for the code.
        /// </summary>
        public static string GetErrorText(GartaroErrorCode errorCode)
        {
            var err = new Dictionary<GartaroErrorCode, string>
            {
                {GartaroErrorCode.AMAERR_OK, "No error"},
                {GartaroErrorCode.AMAERR_NO_TOOGLE, "Toggle bit not alternated."},
                {GartaroErrorCode.AMAERR_SDO_TIMEOUT, "SDO protocol timed out."},
                {GartaroErrorCode.AMAERR_CMD_UNKNOWN, "Client/server command specifier not valid or unknown."},
                {GartaroErrorCode.AMAERR_INV_BLOCKSIZE, "Invalid block size (block mode only)."},
                {GartaroErrorCode.AMAERR_INV_SEQ, "Invalid sequence number (block mode only)."},
                {GartaroErrorCode.AMAERR_CRC, "CRC error (block mode only)."},
                {GartaroErrorCode.AMAERR_MEMORY, "Out of memory."},
                {GartaroErrorCode.AMAERR_UNSUPPORTED_ACCESS, "Unsupported access to an object."},
                {GartaroErrorCode.AMAERR_WRITE_ONLY, "Attempt to read a write only object."},
                {GartaroErrorCode.AMAERR_READ_ONLY, "Attempt to write a read only object."},
                {GartaroErrorCode.AMAERR_OBJ_NOT_EXIST, "Object does not exist in the object dictionary."},
                {GartaroErrorCode.AMAERR_PARAM_INCOMP, "General parameter incompatibility reason."},
                {GartaroErrorCode.AMAERR_INCOMP, "General internal incompatibility in the device."},
                {GartaroErrorCode.AMAERR_HW_ERR, "Access failed due to an hardware error."},
                {GartaroErrorCode.AMAERR_INV_DATATYPE, "Data type does not match, length of service parameter does not match"},
                {GartaroErrorCode.AMAERR_LEN_TO_HIGH, "Data type does not match, length of service parameter too high"},
                {GartaroErrorCode.AMAERR_LEN_TO_SHORT, "Data type does not match, length of service parameter too low"},
                {GartaroErrorCode.AMAERR_INV_SUBINDEX, "Sub-index does not exist."},
                {GartaroErrorCode.AMAERR_INV_VALUE, "Invalid value for parameter (download only)."},
                {GartaroErrorCode.AMAERR_VALUE_TO_HIGH, "Value of parameter written too high (download only)."},
                {GartaroErrorCode.AMAERR_VALUE_TO_LOW, "Value of parameter written too low (download only)."},
                {GartaroErrorCode.AMAERR_MAX_LOW, "Maximum value is less than minimum value."},
                {GartaroErrorCode.AMAERR_NO_SDO_CONN, "Resource not available: SDO connection"},
                {GartaroErrorCode.AMAERR_GENERAL_ERROR, "General error"},
                {GartaroErrorCode.AMAERR_DATA_NOT_STORED, "Data cannot be transferred or stored to the application."},
                {GartaroErrorCode.AMAERR_DATA_NOT_STORED_LC, "Data cannot be transferred or stored to the application because of local control."},
                {GartaroErrorCode.AMAERR_DATA_NOT_STORED_ST, "Data cannot be transferred or stored to the application because of the present device state."},
                {GartaroErrorCode.AMAERR_NO_OBJDICT, "Object dictionary dynamic generation fails or no object dictionary is present"},
                {GartaroErrorCode.AMAERR_NO_DATA, "No data available"},
                {GartaroErrorCode.AMAERR_NOT_FINISHED, "Operation not finished, do retry"}
            };

            try
            {
                return err[errorCode];
            }
            catch (Exception)
            {
                // Codes missing from the table raise KeyNotFoundException and get a generic text
                // that shows the code in hex, padded to width 8.
                return string.Format("Unknown error code {0,8:X}", errorCode);
            }
        }

        /// <summary>
        /// Same lookup-with-fallback pattern as GetErrorText, for the four SDO services; unknown
        /// values print the enum's name or number.
        /// </summary>
        public static string GetSdoServiceText(SdoService svc)
        {
            var typeText = new Dictionary<SdoService, string>
            {
                {SdoService.SVC_READ, "SDO read"},
                {SdoService.SVC_WRITE, "SDO write"},
                {SdoService.SVC_INFO, "SDO info"},
                {SdoService.SVC_DISCOVER, "SDO discovery"}
            };

            try
            {
                return typeText[svc];
            }
            catch (Exception)
            {
                return string.Format("Unknown SDO service {0}", svc);
            }
        }

        /// <summary>
        /// Same pattern for info services; InfoErrorException uses it to build its messages.
        /// </summary>
        public static string GetInfoServiceText(InfoService svc)
        {
            var typeText = new Dictionary<InfoService, string>
            {
                {InfoService.INFO_OBJLIST, "Get object list"},
                {InfoService.INFO_OBJDESC, "Get object description"},
                {InfoService.INFO_SUBDESC, "SDO info"}
            };

            try
            {
                return typeText[svc];
            }
            catch (Exception)
            {
                return string.Format("Unknown info service {0}", svc);
            }
        }
    }
}
