/*
 * Asynchronous read and write of a blob chosen by a short id, with TransferProgress_t progress
 * reports, a logger and a cancellation token. Reading yields the bytes as a list; writing yields a
 * success flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface IBlobHandler
    {
        Task<List<byte>> ReadBlob(short blobId, IProgress<TransferProgress_t> progress, ILogger logger, CancellationToken cancellationToken);
        Task<bool> WriteBlob(short blobId, List<byte> blob, IProgress<TransferProgress_t> progress, ILogger logger, CancellationToken cancellationToken);
    }
}
