using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.Shared.Classes;

namespace ControlToolHost
{
    /// <summary>
    /// The host's <see cref="IBlobHandler"/> of one port: a BLOB of the device through its BLOB channel, over the port's
    /// ISDU handler. The BLOB is chosen by writing its ID (Int16) to <see cref="Constants.BlobIdChannelIndex"/>; the
    /// transfer runs on <see cref="Constants.BlobChannelIndex"/> in chunks (<see cref="BlobChunk_t"/>: header octet and data):
    /// <see cref="BlobCommands.Blob_Start"/> begins it (a download gives the BLOB's length, UInt32), the data chunks carry a
    /// sequence counter (0x00-0x0F), the last one <see cref="BlobCommands.Blob_Last"/>, then <see cref="BlobCommands.Blob_Crc"/>
    /// carries the <see cref="CRC"/> of the whole BLOB (UInt32) and <see cref="BlobCommands.Blob_Finish"/> ends it;
    /// <see cref="BlobCommands.Blob_Abort"/> ends a failed or cancelled transfer. Numbers are big-endian, as in IO-Link.
    /// </summary>
    public sealed class BlobHandler_t : IBlobHandler
    {
        private const int ChunkDataLength = Constants.MaximumIsduLength - 1;

        private readonly IIsduHandler _isdu;

        public BlobHandler_t(IIsduHandler isdu)
        {
            _isdu = isdu;
        }

        public Task<List<byte>> ReadBlob(short blobId, IProgress<TransferProgress_t> progress, ILogger logger, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                var blob = new List<byte>();
                if (!Send(blobId, (byte)BlobCommands.Blob_Start, new byte[0], logger))
                {
                    return null;
                }
                for (int counter = 0; ; counter++)
                {
                    Cancel(cancellationToken);
                    IIsduResponse response = _isdu.IssueRequest(RequestFactory.CreateReadRequest(Constants.BlobChannelIndex));
                    if (!response.IsSuccess || response.Data.Length == 0)
                    {
                        return Abort<List<byte>>(blobId, response.IsSuccess ? "empty chunk" : response.ErrorMessage, logger);
                    }
                    var chunk = new BlobChunk_t(response.Data);
                    if (chunk.Header == (byte)BlobCommands.Blob_Crc)
                    {
                        if (chunk.Data.Length != 4 || ToUInt32(chunk.Data) != CRC.CalculateCRC(blob))
                        {
                            return Abort<List<byte>>(blobId, "CRC does not match", logger);
                        }
                        return Send(null, (byte)BlobCommands.Blob_Finish, new byte[0], logger) ? blob : null;
                    }
                    if (chunk.Header != (counter & 0x0F) && chunk.Header != (byte)BlobCommands.Blob_Last)
                    {
                        return Abort<List<byte>>(blobId, $"chunk 0x{chunk.Header:X2} out of sequence", logger);
                    }
                    blob.AddRange(chunk.Data);
                    progress?.Report(new TransferProgress_t());
                }
            }, cancellationToken);
        }

        public Task<bool> WriteBlob(short blobId, List<byte> blob, IProgress<TransferProgress_t> progress, ILogger logger, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                if (!Send(blobId, (byte)BlobCommands.Blob_Start, FromUInt32((uint)blob.Count), logger))
                {
                    return false;
                }
                int offset = 0;
                for (int counter = 0; offset < blob.Count || counter == 0; counter++)
                {
                    Cancel(cancellationToken);
                    int length = Math.Min(ChunkDataLength, blob.Count - offset);
                    byte header = offset + length >= blob.Count ? (byte)BlobCommands.Blob_Last : (byte)(counter & 0x0F);
                    if (!Send(null, header, blob.GetRange(offset, length).ToArray(), logger))
                    {
                        return Abort<bool>(blobId, null, logger);
                    }
                    offset += length;
                    progress?.Report(new TransferProgress_t());
                }
                return (Send(null, (byte)BlobCommands.Blob_Crc, FromUInt32(CRC.CalculateCRC(blob)), logger)
                    && Send(null, (byte)BlobCommands.Blob_Finish, new byte[0], logger)) || Abort<bool>(blobId, null, logger);
            }, cancellationToken);
        }

        /// <summary>
        /// Writes a chunk to the BLOB channel, after choosing the BLOB when an ID is given; a refusal is logged.
        /// </summary>
        private bool Send(short? blobId, byte header, byte[] data, ILogger logger)
        {
            IIsduResponse response = blobId.HasValue
                ? _isdu.IssueRequest(RequestFactory.CreateWriteRequest(Constants.BlobIdChannelIndex, new[] { (byte)(blobId.Value >> 8), (byte)blobId.Value }))
                : null;
            if (response == null || response.IsSuccess)
            {
                response = _isdu.IssueRequest(RequestFactory.CreateWriteRequest(Constants.BlobChannelIndex, new BlobChunk_t(header, data).BlobData));
            }
            if (!response.IsSuccess)
            {
                logger?.LogError($"BLOB channel: 0x{header:X2} refused: {response.ErrorMessage}");
            }
            return response.IsSuccess;
        }

        private T Abort<T>(short blobId, string reason, ILogger logger)
        {
            if (reason != null)
            {
                logger?.LogError($"BLOB {blobId}: {reason}");
            }
            Send(null, (byte)BlobCommands.Blob_Abort, new byte[0], logger);
            return default;
        }

        private void Cancel(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                Send(null, (byte)BlobCommands.Blob_Abort, new byte[0], null);
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        private static byte[] FromUInt32(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint ToUInt32(byte[] data)
        {
            return (uint)(data[0] << 24 | data[1] << 16 | data[2] << 8 | data[3]);
        }
    }
}
