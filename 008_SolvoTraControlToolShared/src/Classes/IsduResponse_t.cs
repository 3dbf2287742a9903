using System;
using System.Linq;
using System.Text;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.Shared.Resources;
using SolvoTra.ControlTool.Shared.ViewModels;

namespace SolvoTra.ControlTool.Shared.Classes
{
    /// <summary>
    /// A container class as response of an ISDU request holding the corresponding data and error codes.
    /// </summary>
    /// <seealso cref="IIsduResponse" />
    [Serializable()]
    public class IsduResponse_t : IIsduResponse
    {
        #region ### Properties ###

        public IIsduRequest IsduRequest { get; }
        public byte ErrorCode { get; }

        /// <summary>
        /// Returns a copy so callers cannot alter the stored bytes. An empty array stands in for
        /// missing data.
        /// </summary>
        public byte[] Data
        {
            get
            {
                if(_data != null)
                {
                    return _data.ToArray();
                }

                return new byte[0];
            }
        }

        public byte AdditionalErrorCode { get; }
        public ElementBase_t ElementBase { get; }
        public Result_t RequestResult { get; }
        #endregion

        #region ### Members ###
        /// <summary>
        /// The data 
        /// </summary>
        private readonly byte[] _data;
        #endregion

        #region ### Methods ###
        /// <summary>
        /// Checks whether the response is for a successful request.
        /// </summary>
        /// <value>
        /// true = request was successful, false = request failed for any reason.
        /// </value>
        public bool IsSuccess
        {
            get
            {
                var result = RequestResult;
                // Both the master service and the device must report no error.
                return result.ServiceResult == ServiceResult.NoError && ErrorCode == 0;
            }
        }

        /// <summary>
        /// Checks whether the actual request was finished.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is finished; otherwise, <c>false</c>.
        /// </value>
        public bool IsRequestFinished
        {
            get
            {
                var result = RequestResult;
                // True once the master completed the service, even if the device answered with an
                // error code.
                return result.ServiceResult == ServiceResult.NoError;
            }
        }

        /// <summary>
        /// Generates a string containing details about the request and the response.
        /// </summary>
        /// <returns>A string containing details about the request and the response.</returns>
        public override string ToString()
        {
            if (RequestResult == Result_t.SuccessResult)
            {
                if (ErrorCode == 0x00)
                {
                    if (IsduRequest.Direction == IsduDirection.Read)
                    {
                        return string.Format(TextResources.positiveReadResponseString, Helper.ByteArrayToString(Data), Environment.NewLine, (Data != null) ? Encoding.ASCII.GetString(Data) : string.Empty);
                    }
                    else
                    {
                        return TextResources.positiveWriteResponseString;
                    }
                }
                else if (ErrorCode > 0x00)
                {
                    // An empty message falls back to the standard table text for the code pair.
                    if (string.IsNullOrEmpty(ErrorMessage))
                        return string.Format(TextResources.negativeResponseErrorString, ErrorCode.ToString("X"), ErrorCode.ToString(), AdditionalErrorCode.ToString("X"), AdditionalErrorCode.ToString(), Helper.GetErrorDescription(ErrorCode, AdditionalErrorCode), Environment.NewLine);
                    else
                        return string.Format(TextResources.negativeResponseErrorString, ErrorCode.ToString("X"), ErrorCode.ToString(), AdditionalErrorCode.ToString("X"), AdditionalErrorCode.ToString(), ErrorMessage, Environment.NewLine);
                }
                else
                {
                    return TextResources.timeoutedRequestErrorString;
                }
            }
            else
            {
                return string.Format(TextResources.masterRequestErrorString, RequestResult.ServiceResult);
            }
        }

        /// <summary>
        /// The error message
        /// </summary>
        public string ErrorMessage { get; } = string.Empty;
        #endregion

        #region ### Constructors ###

        /// <summary>
        /// Initializes a new instance of the <see cref="IsduResponse_t"/> class.
        /// </summary>
        /// <param name="request">The <see cref="IIsduRequest"/> to which this response is attached to.</param>
        /// <param name="result">The <see cref="Result_t"/> returned by the actual request.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMessage">The error message.</param>
        public IsduResponse_t(IIsduRequest request, Result_t result, ushort errorCode, string errorMessage = null)
        {
            IsduRequest = request;
            RequestResult = result;
            // Null when the request was built from an index rather than an element.
            ElementBase = request.OriginalElement as ElementBase_t;
            // The 16-bit code is split as high byte error and low byte additional code, e.g.
            // 0x8023 gives 0x80 and 0x23.
            ErrorCode = (byte)(errorCode >> 8);
            AdditionalErrorCode = (byte)(errorCode & 0xFF);
            // A null message becomes the hex code, e.g. "0x8011". A code of 0 therefore yields
            // "0x0000", not an empty string.
            ErrorMessage = errorMessage ?? string.Format("0x{0}", errorCode.ToString("X4"));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsduResponse_t" /> class.
        /// </summary>
        /// <param name="request">The <see cref="IIsduRequest" /> to which this response is attached to.</param>
        /// <param name="result">The <see cref="Result_t" /> returned by the actual request.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="data">The data.</param>
        public IsduResponse_t(IIsduRequest request, Result_t result, ushort errorCode, string errorMessage, byte[] data) : this(request, result, errorCode, errorMessage)
        {
            // Stored by reference. The Data getter copies on each read.
            _data = data;
        }
        #endregion
    }
}
