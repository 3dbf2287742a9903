/*
 * Gives callers one place to build ISDU read, write and system command requests. Each method is a
 * thin wrapper over the request constructors. Single-byte writes are wrapped in a one-element
 * array, and overloads without a subindex use 0. The system command overload returns a
 * WriteRequest_t whose index and subindex are fixed by SystemCommandWriteRequest_t.
 */
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.Shared.ViewModels;

namespace SolvoTra.ControlTool.Shared.Classes
{
    public static class RequestFactory
    {
        public static ReadRequest_t CreateReadRequest(ushort index, byte subindex = 0x00)
        {
            return new ReadRequest_t(index, subindex);
        }

        /// <summary>
        /// Subindex selection follows ReadRequest_t's element constructor.
        /// </summary>
        public static ReadRequest_t CreateReadRequest(ElementBase_t element)
        {
            return new ReadRequest_t(element);
        }

        public static WriteRequest_t CreateWriteRequest(ushort index, byte subindex, byte[] data)
        {
            return new WriteRequest_t(index, subindex, data);
        }

        /// <summary>
        /// The byte is wrapped as {data}, so it is sent as a one-byte payload.
        /// </summary>
        public static WriteRequest_t CreateWriteRequest(ushort index, byte subindex, byte data)
        {
            return new WriteRequest_t(index, subindex, new byte[] { data });
        }

        public static WriteRequest_t CreateWriteRequest(ushort index, byte[] data)
        {
            return new WriteRequest_t(index, 0, data);
        }

        public static WriteRequest_t CreateWriteRequest(ushort index, byte data)
        {
            return new WriteRequest_t(index, 0, new byte[] { data });
        }

        public static WriteRequest_t CreateWriteRequest(ElementBase_t element)
        {
            return new WriteRequest_t(element);
        }

        /// <summary>
        /// Sends the command's byte value to index 2, subindex 0.
        /// </summary>
        public static WriteRequest_t CreateSystemCommandWriteRequest(StandardSystemCommands systemCommand)
        {
            return new SystemCommandWriteRequest_t(systemCommand);
        }
    }
}
