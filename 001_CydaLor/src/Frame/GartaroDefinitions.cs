/*
 * Defines the numeric codes of the GARTARO object protocol: SDO service codes, object access
 * rights, object-dictionary object kinds, value data types, information sub-services and 32-bit
 * error codes. Each enum sets an underlying width (byte, ushort or uint), which fixes the range
 * its values can take.
 */
namespace CydaLor.Frame
{
    /// <summary>Sdo service codes</summary>
    public enum SdoService : byte
    {
        SVC_READ = 0x00,
        SVC_WRITE = 0x01,
        SVC_INFO = 0x02,
        SVC_DISCOVER = 0x03,
    }

    /// <summary>Object access codes</summary>
    public enum AccessType : ushort
    {
        AMAACC_NOACC = 0x0000,
        AMAACC_RO = 0x0001,
        AMAACC_WO = 0x0002,
        /// <summary>
        /// RW is 0x0003, the bitwise OR of RO (0x0001) and WO (0x0002), so each access right is one
        /// bit.
        /// </summary>
        AMAACC_RW = 0x0003,
    }

    /// <summary>ObjectDictionary object codes</summary>
    public enum ObjCode : byte
    {
        AMAOBJC_NULL = 0x00,
        AMAOBJC_DOMAIN = 0x02,
        AMAOBJC_DEFTYPE = 0x05,
        AMAOBJC_DEFSTRUCT = 0x06,
        AMAOBJC_VAR = 0x07,
        AMAOBJC_ARRAY = 0x08,
        AMAOBJC_RECORD = 0x09,
    }

    /// <summary>Value data type informations</summary>
    public enum Datatype : ushort
    {
        AMADT_NULL = 0x0000,
        AMADT_BOOLEAN = 0x0001,
        AMADT_INTEGER8 = 0x0002,
        AMADT_INTEGER16 = 0x0003,
        AMADT_INTEGER32 = 0x0004,
        AMADT_UNSIGNED8 = 0x0005,
        AMADT_UNSIGNED16 = 0x0006,
        AMADT_UNSIGNED32 = 0x0007,
        AMADT_REAL32 = 0x0008,
        AMADT_VISIBLESTRING = 0x0009,
        AMADT_OCTETSTRING = 0x000a,
        AMADT_UNICODE_STRING = 0x000b,
        AMADT_TIME_OF_DAY = 0x000c,
        AMADT_TIME_DIFFERENCE = 0x000d,
        AMADT_DOMAIN = 0x000f,
        AMADT_INTEGER24 = 0x0010,
        AMADT_INTEGER40 = 0x0012,
        AMADT_INTEGER48 = 0x0013,
        AMADT_INTEGER56 = 0x0014,
        AMADT_INTEGER64 = 0x0015,
        AMADT_UNSIGNED24 = 0x0016,
        /// <summary>
        /// Listed after UNSIGNED24 but valued 0x0011, so it falls numerically between INTEGER24
        /// (0x0010) and INTEGER40 (0x0012).
        /// </summary>
        AMADT_REAL64 = 0x0011,  // double
        AMADT_UNSIGNED40 = 0x0018,
        AMADT_UNSIGNED48 = 0x0019,
        AMADT_UNSIGNED56 = 0x001a,
        AMADT_UNSIGNED64 = 0x001b,
        AMADT_PDOCOMMPARAM = 0x0020,
        AMADT_PDOMAPPING = 0x0021,
        AMADT_SDOPARAM = 0x0022,
        AMADT_IDENTITY = 0x0023,
        AMADT_MANUFACTURER = 0x0040,
        /// <summary>
        /// BLOB shares 0x0040 with MANUFACTURER, so both names are the same enum value, and
        /// converting 0x0040 to a name may give either one.
        /// </summary>
        AMADT_BLOB = 0x0040,
        AMADT_DATETIME = 0x0041,
        AMADT_VERSION = 0x0042,
        AMADT_NOTIFICATION = 0x0043,
    }

    /// <summary>Information service codes</summary>
    public enum InfoService : byte
    {
        INFO_OBJLIST = 0x01,
        INFO_OBJDESC = 0x02,
        INFO_SUBDESC = 0x03,
    }

    /// <summary>GARTARO error codings that may occur in the GARTARO protocol stack.</summary>
    public enum GartaroErrorCode : uint
    {
        /// <summary>
        /// Zero means success, and every error value below is nonzero.
        /// </summary>
        AMAERR_OK = 0,

        // Communication error codes
        AMAERR_NO_TOOGLE = 0x05030000,
        AMAERR_SDO_TIMEOUT = 0x05040000,
        AMAERR_CMD_UNKNOWN = 0x05040001,
        AMAERR_INV_BLOCKSIZE = 0x05040002,
        AMAERR_INV_SEQ = 0x05040003,
        AMAERR_CRC = 0x05040004,
        AMAERR_MEMORY = 0x05040005,

        // SDO error codes
        AMAERR_UNSUPPORTED_ACCESS = 0x06010000,
        AMAERR_WRITE_ONLY = 0x06010001,
        AMAERR_READ_ONLY = 0x06010002,

        AMAERR_OBJ_NOT_EXIST = 0x06020000,

        AMAERR_PARAM_INCOMP = 0x06040043,
        AMAERR_INCOMP = 0x06040047,
        AMAERR_HW_ERR = 0x06060000,

        AMAERR_INV_DATATYPE = 0x06070010,
        AMAERR_LEN_TO_HIGH = 0x06070012,
        AMAERR_LEN_TO_SHORT = 0x06070013,
        AMAERR_INV_SUBINDEX = 0x06090011,

        AMAERR_INV_VALUE = 0x06090030,
        AMAERR_VALUE_TO_HIGH = 0x06090031,
        AMAERR_VALUE_TO_LOW = 0x06090032,
        AMAERR_MAX_LOW = 0x06090036,

        // General error codes
        AMAERR_NO_SDO_CONN = 0x060A0023,
        AMAERR_GENERAL_ERROR = 0x08000000,
        AMAERR_DATA_NOT_STORED = 0x08000020,
        AMAERR_DATA_NOT_STORED_LC = 0x08000021,
        AMAERR_DATA_NOT_STORED_ST = 0x08000022,
        AMAERR_NO_OBJDICT = 0x08000023,
        AMAERR_NO_DATA = 0x08000024,
        AMAERR_NOT_FINISHED = 0x08000025
    }
}
