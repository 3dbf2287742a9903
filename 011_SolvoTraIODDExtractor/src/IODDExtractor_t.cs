/*
 * Walks the variables of a parsed IO-Link device description and feeds them, row by row, to a
 * document handler, then has the handler write the file. Record variables give one row for the
 * record itself, followed by one row per record item. Scalar variables give a single row with
 * subindex 0. Type names and bit lengths are turned into short display strings before they are
 * passed on.
 */
namespace SolvoTra.IODDExtractor
{
    using SolvoTra.IOLink.IODD.Datatypes;
    using SolvoTra.IOLink.IODD.Types;
    using Enum;
    using DocumentHandlers;
    public class IODDExtractor_t
    {
        public IOLinkDeviceDescription_t IODD { get; set; }        
        public IDocumentHandler DocumentHandler { get; set; }
             
        public IODDExtractor_t
        (
            IOLinkDeviceDescription_t iodd, 
            IDocumentHandler documenthandler
        )
        {
            IODD = iodd;
            DocumentHandler = documenthandler;
        }

        /// <summary>
        /// Nothing is written when no description is set. Device info is passed first, then the
        /// variables in collection order, and Create runs last, so the handler has every row before
        /// it writes.
        /// </summary>
        public void Extract(string filename)
        {
            if (null == this.IODD) return;
            var vars = IODD.VariableCollection.Variables;

            DocumentHandler.AppendBaseDeviceInfo(IODD.DeviceBasicInfo.DeviceName, IODD.DeviceBasicInfo.VendorId, IODD.DeviceBasicInfo.DeviceId);

            foreach (Variable_t variable in vars)
            {
                var name = variable.Name.Value;
                var index = variable.Index;
                
                var datatype = variable.Datatype;
                var type = datatype.GetTypeInfo();

                if (datatype is Record_t)
                {                   
                    type = "RecordT";

                    // Whole bytes are shown in bytes and other lengths in bits. A length of 16
                    // gives " (2 byte)" and a length of 12 gives " (12 bit)"; the leading space is
                    // part of the string.
                    var bitlenght = variable.Datatype.GetBitLength() % 8 != 0 ? $" ({variable.Datatype.GetBitLength()} bit)" : $" ({variable.Datatype.GetBitLength()/8} byte)";

                    // The record's own row uses subindex 0 and the type "RecordT"; its items
                    // follow with the same index.
                    DocumentHandler.AppendVarriable(name,index,0,type,$"{bitlenght}",variable.DefaultValue,"1");

                    var recordDatatype = (Record_t)datatype;
                    byte subindex = 0;
                    foreach (RecordItem_t recordItems in recordDatatype.RecordItems)
                    {
                        type = recordItems.SimpleDatatype.GetTypeInfo();
                        // Three type names are shortened (Unsigned Integer to UIntegerT, String to
                        // StringT, Integer to IntegerT); any other type text is passed on
                        // unchanged.
                        if (recordItems.SimpleDatatype.GetTypeInfo() == "Unsigned Integer")  type = "UIntegerT";
                        if (recordItems.SimpleDatatype.GetTypeInfo() == "String")  type = "StringT";     
                        if (recordItems.SimpleDatatype.GetTypeInfo() == "Integer")  type = "IntegerT";                       

                        subindex = recordItems.Subindex;
                        bitlenght = recordItems.SimpleDatatype.GetBitLength() % 8 != 0 ? $" ({recordItems.SimpleDatatype.GetBitLength()} bit)" : $" ({recordItems.SimpleDatatype.GetBitLength() / 8} byte)";
                        // Items without item info get an empty default value, and their page field
                        // is empty.
                        var defaultValue = recordItems.RecordItemInfo==null ? "" : recordItems.RecordItemInfo.DefaultValue;
                        DocumentHandler.AppendVarriable(recordItems.Name.Value,index, subindex,type, $"{bitlenght}", defaultValue, "");
                    }
                }
                else
                {
                    if (variable.Datatype.GetTypeInfo() == "Unsigned Integer")  type = "UIntegerT";
                    if (variable.Datatype.GetTypeInfo() == "String")  type = "StringT";
                    if (variable.Datatype.GetTypeInfo() == "Integer")  type = "IntegerT";
                

                    // Scalar variables always report subindex 0, which is also how the HTML
                    // handler decides not to indent a row.
                    var subindex = 0;
                    var bitlenght = variable.Datatype.GetBitLength() % 8 != 0 ? $" ({variable.Datatype.GetBitLength()} bit)" : $" ({variable.Datatype.GetBitLength()/8} byte)";

                    DocumentHandler.AppendVarriable(name,index,(byte)subindex,type,$"{bitlenght}",variable.DefaultValue,"1");
                }
            }

            DocumentHandler.Create(filename);
        }
    }
}
