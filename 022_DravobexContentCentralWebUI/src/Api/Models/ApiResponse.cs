/*
 * Defines the JSON envelopes the API returns: a success wrapper whose Success is always true
 * around a payload, and an error wrapper whose Success is always false around an ApiError. The
 * static factories on ApiErrorResponse pair a fixed upper-case code with a default message that
 * the caller can override. LicenseBlocked instead builds an ApiLicenseBlockedError subclass
 * through the private constructor, so the license state travels with the error.
 */
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
    public class ApiResponse<T>
    {
        /// <summary>
        /// This is a computed getter with no setter, so the value is written when the object is
        /// serialized but cannot be set from incoming JSON.
        /// </summary>
        public bool Success => true;
        public T Data { get; set; }

        public ApiResponse(T data)
        {
            Data = data;
        }
    }

    public class ApiErrorResponse
    {
        public bool Success => false;
        public ApiError Error { get; set; }

        /// <summary>
        /// retryable defaults to null, and ApiError leaves null out of the JSON. None of the
        /// factories below pass it, so none of their responses carry a retryable field.
        /// </summary>
        public ApiErrorResponse(string code, string message, bool? retryable = null)
        {
            Error = new ApiError
            {
                Code = code,
                Message = message,
                Retryable = retryable
            };
        }

        /// <summary>
        /// Only LicenseBlocked uses this constructor, to store an ApiError subclass instead of a
        /// plain ApiError.
        /// </summary>
        private ApiErrorResponse(ApiError error)
        {
            Error = error;
        }

        public static ApiErrorResponse Unauthorized(string message = "Unauthorized")
        {
            return new ApiErrorResponse("UNAUTHORIZED", message);
        }

        public static ApiErrorResponse SeatReclaimed(string message =
            "You were signed out because another user needed a license.")
        {
            return new ApiErrorResponse("SEAT_RECLAIMED", message);
        }

        public static ApiErrorResponse NotFound(string message = "Resource not found")
        {
            return new ApiErrorResponse("NOT_FOUND", message);
        }

        public static ApiErrorResponse BadRequest(string message = "Bad request")
        {
            return new ApiErrorResponse("BAD_REQUEST", message);
        }

        public static ApiErrorResponse Forbidden(string message = "Access denied")
        {
            return new ApiErrorResponse("FORBIDDEN", message);
        }

        public static ApiErrorResponse InternalError(string message = "An error occurred")
        {
            return new ApiErrorResponse("INTERNAL_ERROR", message);
        }

        /// <summary>
        /// The generic message is used when licenseState is null or its Message is null or empty. A
        /// null licenseState is still stored as-is.
        /// </summary>
        public static ApiErrorResponse LicenseBlocked(Responses.LicenseStateDto licenseState)
        {
            // Strongly-typed error so the response serializes the state under its own
            // "licenseState" property.
            return new ApiErrorResponse(new ApiLicenseBlockedError
            {
                Code = "LICENSE_BLOCKED",
                Message = licenseState != null && !string.IsNullOrEmpty(licenseState.Message)
                    ? licenseState.Message
                    : "License is not in a runnable state.",
                LicenseState = licenseState
            });
        }
    }

    public class ApiError
    {
        public string Code { get; set; }
        public string Message { get; set; }

        // Nullable with NullValueHandling.Ignore: null means "unspecified", so an
        // absent `retryable` deserializes to null instead of coercing to false.
        // An explicit retryable:false still round-trips as false. The setter stays
        // public for Newtonsoft.Json serialization/deserialization.
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? Retryable { get; set; }
    }

    /// <summary>
    /// Only LicenseBlocked creates this type. It adds the license state to the usual code and
    /// message.
    /// </summary>
    public class ApiLicenseBlockedError : ApiError
    {
        public Responses.LicenseStateDto LicenseState { get; set; }
    }
}
