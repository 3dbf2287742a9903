/*
 * Issues ISDU requests for one port, either singly or as a list, and synchronously or as tasks. It
 * also carries a settable IODD model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface IIsduHandler
    {
        byte Port { get; }
        IOLinkDeviceDescriptionBase_t IoddModel { get; set; }
        IIsduResponse IssueRequest(IIsduRequest request);
        Task<IIsduResponse> IssueRequestAsync(IIsduRequest request);
        Task<List<IIsduResponse>> IssueRequestsAsync(List<IIsduRequest> requests);
    }
}
