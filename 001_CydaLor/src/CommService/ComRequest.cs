using System.IO;
using System.Threading;

namespace CydaLor.CommService
{
    /// <summary>
    /// Pairs the request stream with the stream for its reply; ResponseData should be read only
    /// after Done is set.
    /// </summary>
    public class ComRequest
    {
        /// <summary>
        /// data of the request, this is written to a connection
        /// </summary>
        public MemoryStream RequestData;

        public MemoryStream ResponseData;

        /// <summary>
        /// set when the comm thread has handled the request
        /// </summary>
        public readonly ManualResetEventSlim Done = new ManualResetEventSlim(false);

        public ComRequest(in MemoryStream reqData, MemoryStream resData)
        {
            RequestData = reqData;
            ResponseData = resData;
        }
    }
}
