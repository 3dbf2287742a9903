using System;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The result of a service call: the <see cref="Enumerations.ServiceResult"/> and an optional error message.
    /// Two results are equal when their service results are equal.
    /// </summary>
    [Serializable]
    public sealed class Result_t
    {
        #region ### Static results ###
        public static readonly Result_t SuccessResult = new Result_t(ServiceResult.NoError, null);
        public static readonly Result_t GeneralErrorResult = new Result_t(ServiceResult.GeneralError, null);
        public static readonly Result_t ServiceTimeoutResult = new Result_t(ServiceResult.ServiceTimeout, null);
        public static readonly Result_t ServiceNotSupportedResult = new Result_t(ServiceResult.ServiceNotSupported, null);
        #endregion

        #region ### Properties ###
        /// <summary>
        /// Gets the service result.
        /// </summary>
        public ServiceResult ServiceResult { get; }

        /// <summary>
        /// Gets the error message (may be null).
        /// </summary>
        public string ErrorMessage { get; }
        #endregion

        #region ### Constructors ###
        /// <summary>
        /// Initializes a result that has not been set yet: it reads as a general error.
        /// </summary>
        public Result_t() : this(ServiceResult.GeneralError, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Result_t"/> class.
        /// </summary>
        /// <param name="serviceResult">The service result.</param>
        /// <param name="errorMessage">The error message.</param>
        public Result_t(ServiceResult serviceResult, string errorMessage)
        {
            ServiceResult = serviceResult;
            ErrorMessage = errorMessage;
        }
        #endregion

        #region ### Equality ###
        public override bool Equals(object obj)
        {
            return obj is Result_t other && ServiceResult == other.ServiceResult;
        }

        public override int GetHashCode()
        {
            return ServiceResult.GetHashCode();
        }

        public static bool operator ==(Result_t left, Result_t right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(Result_t left, Result_t right)
        {
            return !(left == right);
        }
        #endregion
    }
}
