/*
 * Sends ISDU read and write requests for one port over a communication interface and wraps each
 * outcome in an IsduResponse_t. Every transfer runs while holding a caller-supplied mutex, so
 * handlers or other code sharing that mutex cannot overlap their service calls. The transfer
 * events are raised around each call or batch. A non-zero 16-bit ISDU error code is split into
 * error and additional bytes and turned into text, first through the IODD model and otherwise
 * through Helper.GetErrorDescription. The request's Direction picks between a read and a write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static SolvoTra.ControlTool.Shared.Classes.IsduHandler_t;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.ControlTool.Shared.Classes
{
    /// <summary>
    /// Concrete implementation of <see cref="IIsduHandler"/>.
    /// </summary>
    /// <seealso cref="IIsduHandler" />
    [Serializable()]
    public sealed class IsduHandler_t : IIsduHandler
    {
        #region ### Properties ###

        /// <summary>
        /// The port number passed unchanged to every read and write call.
        /// </summary>
        public byte Port { get; }

        /// <summary>
        /// Gets or sets the IODD model used to resolve device specific error messages.
        /// </summary>
        public IOLinkDeviceDescriptionBase_t IoddModel { get; set; }
        #endregion

        #region ### Members ###
        /// <summary>
        /// Set once in the constructor and not null-checked.
        /// </summary>
        private readonly IUnifiedCommunication CommunicationInterface;

        /// <summary>
        /// Supplied by the caller rather than created here, so it can be shared with other users of
        /// the same communication channel. It is always released on the thread that acquired it.
        /// </summary>
        private readonly Mutex _serviceAccessMutex;

        /// <summary>
        /// The service access timeout value in ms.
        /// </summary>
        public const int ServiceAccessTimeout = 10000;
        #endregion

        #region ### Delegates ###
        /// <summary>
        /// Signature for the event raised before a transfer starts.
        /// </summary>
        public delegate void OnIsduTransferStarted();

        public delegate void OnIsduTransferFinished();
        #endregion

        #region ### Events ###
        /// <summary>
        /// Raised before the mutex is requested, so it fires even when the mutex later times out.
        /// </summary>
        public event OnIsduTransferStarted IsduTransferStarted;

        public event OnIsduTransferFinished IsduTransferFinished;
        #endregion

        #region ### IIsduHandler <<Interface>> ###
        /// <summary>
        /// Issues an ISDU request to the corresponding port.
        /// </summary>
        /// <param name="request">The ISDU request.</param>
        /// <returns>A <see cref="IIsduResponse"/> as response object containing the requests result code and data if available.</returns>
        /// <exception cref="ArgumentNullException">request</exception>
        public IIsduResponse IssueRequest(IIsduRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Raised synchronously on the calling thread.
            IsduTransferStarted?.Invoke();
            byte[] data = null;
            ushort errorCode = 0;

            // If the mutex is not obtained within ServiceAccessTimeout, no call is made and the
            // response carries this general error result with null data.
            Result_t result = Result_t.GeneralErrorResult;
            if (_serviceAccessMutex.WaitOne(ServiceAccessTimeout))
            {
                try
                {
                    if (request.Direction == IsduDirection.Read)
                    {
                        result = CommunicationInterface.ReadParameter(Port, request.Index, request.Subindex, out data, out errorCode);
                    }
                    else
                    {
                        // Every non-read request is cast to WriteRequest_t, so write requests must
                        // be of that class.
                        result = CommunicationInterface.WriteParameter(Port, request.Index, request.Subindex, ((WriteRequest_t)request).Data, out errorCode);
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Runs even when the communication call throws, so the mutex is not left held.
                    _serviceAccessMutex.ReleaseMutex();
                }
            }
            IsduTransferFinished?.Invoke();

            // When the service itself failed, the communication layer's message is used.
            // Otherwise, a zero error code gives a null message, which IsduResponse_t turns into
            // "0x0000".
            if (result.ServiceResult != ServiceResult.NoError)
                return new IsduResponse_t(request, result, errorCode, result.ErrorMessage, data);

            return new IsduResponse_t(request, result, errorCode, GetErrorMessage(errorCode), data);
        }

        public async Task<IIsduResponse> IssueRequestAsync(IIsduRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            IsduTransferStarted?.Invoke();
            byte[] data = null;
            ushort errorCode = 0;
            Result_t result = new Result_t();

            IsduResponse_t response = null;
            // The blocking call runs on a pool thread. WaitOne and ReleaseMutex stay inside the
            // same lambda because a Mutex must be released by the thread that owns it.
            await Task.Factory.StartNew(() =>
            {
                // On timeout, the response is still built, using the default-constructed result
                // and null data.
                if (_serviceAccessMutex.WaitOne(ServiceAccessTimeout))
                {
                    try
                    {
                        if (request.Direction == IsduDirection.Read)
                        {
                            result = CommunicationInterface.ReadParameter(Port, request.Index, request.Subindex, out data, out errorCode);
                        }
                        else
                        {
                            result = CommunicationInterface.WriteParameter(Port, request.Index, request.Subindex, ((WriteRequest_t)request).Data, out errorCode);
                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        _serviceAccessMutex.ReleaseMutex();
                    }
                }

                if (result.ServiceResult != ServiceResult.NoError)
                    response = new IsduResponse_t(request, result, errorCode, result.ErrorMessage, data);
                else
                    response = new IsduResponse_t(request, result, errorCode, GetErrorMessage(errorCode), data);

            }).ConfigureAwait(false);
            // Because of ConfigureAwait(false), this event and the continuation can run on a pool
            // thread, so handlers that touch UI must marshal themselves.
            IsduTransferFinished?.Invoke();

            return response;
        }

        public async Task<List<IIsduResponse>> IssueRequestsAsync(List<IIsduRequest> requests)
        {
            if (requests == null)
                throw new ArgumentNullException(nameof(requests));

            IsduTransferStarted?.Invoke();
            byte[] data = null;
            Result_t result = new Result_t();
            ushort errorCode = 0;

            List <IIsduResponse> isduResponses = new List<IIsduResponse>();

            // The mutex is held for the whole batch, so no other transfer can interleave between
            // the requests.
            await Task.Factory.StartNew(() =>
            {
                // On timeout, nothing is sent and an empty list is returned.
                if (_serviceAccessMutex.WaitOne(ServiceAccessTimeout))
                {
                    try
                    {
                        // Responses are added in request order. An exception stops the batch,
                        // releases the mutex and propagates.
                        foreach (var request in requests)
                        {
                            if (request.Direction == IsduDirection.Read)
                            {
                                result = CommunicationInterface.ReadParameter(Port, request.Index, request.Subindex, out data, out errorCode);
                            }
                            else
                            {
                                result = CommunicationInterface.WriteParameter(Port, request.Index, request.Subindex, ((WriteRequest_t)request).Data, out errorCode);
                            }

                            if (result.ServiceResult != ServiceResult.NoError)
                                isduResponses.Add(new IsduResponse_t(request, result, errorCode, result.ErrorMessage, data));
                            else
                                isduResponses.Add(new IsduResponse_t(request, result, errorCode, GetErrorMessage(errorCode), data));
                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        _serviceAccessMutex.ReleaseMutex();
                    }
                }
            }).ConfigureAwait(false);

            IsduTransferFinished?.Invoke();

            return isduResponses;
        }

        #endregion

        #region ### Methods ###

        /// <summary>
        /// Returns null for a zero code. Otherwise it returns the IODD error name when a model is
        /// set and defines that code, and falls back to the generic description.
        /// </summary>
        private string GetErrorMessage(ushort errorCode)
        {
            if (errorCode == 0)
                return null;

            string message;
            // High byte is the error code and low byte is the additional code; for example, 0x8011
            // splits into 0x80 and 0x11.
            byte errorByte = (byte)(errorCode >> 8);
            byte additionalByte = (byte)(errorCode & 0xFF);

            if (IoddModel != null)
            {
                var iodderror = IoddModel.GetError(errorByte, additionalByte);
                if (iodderror != null && iodderror.Name != null)
                {
                    message = iodderror.Name.Value;
                }
                else
                {
                    message = Helper.GetErrorDescription(errorByte, additionalByte);
                }
            }
            else
            {
                message = Helper.GetErrorDescription(errorByte, additionalByte);
            }

            return message;
        }
        #endregion

        #region ### Constructor ###
        /// <summary>
        /// No argument is validated here.
        /// </summary>
        public IsduHandler_t(byte port, IUnifiedCommunication unifiedCommunication, Mutex serviceAccessMutex)
        {
            Port = port;
            CommunicationInterface = unifiedCommunication;
            _serviceAccessMutex = serviceAccessMutex;
        }
        #endregion
    }
}
