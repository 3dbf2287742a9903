/*
 * Contract for output writers: Append calls collect data and return the handler for chaining, then
 * Create writes the file.
 */
namespace SolvoTra.IODDExtractor.DocumentHandlers
{
    public interface IDocumentHandler
    {
        void Create(string fileName);
        IDocumentHandler AppendVarriable(string name, ushort index, byte subindex, string type, string bitlenght, string defaultValue, string page);
        IDocumentHandler AppendBaseDeviceInfo(string ioddName, ushort vendorId, uint deviceId);
    }
}
