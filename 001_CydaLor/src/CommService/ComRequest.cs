using System.IO;

namespace CydaLor.CommService
{
    public class ComRequest
    {
        /// <summary>
        /// data of the request, this is written to a connection
        /// </summary>
        public MemoryStream RequestData;

        public MemoryStream ResponseData;

        public ComRequest(in MemoryStream reqData, MemoryStream resData)
        {
            RequestData = reqData;
            ResponseData = resData;
        }
    }
}
