/*
 * Turns a licensing server reply (an HTTP status and a parsed JSON body) into a LicenseStatus.
 * Both public entry points apply the same rules. For a 2xx reply the "status" field is mapped. For
 * a 4xx reply the "code" field is read, or "error" if "code" is absent; a token on the transient
 * list gives null, and any other token is mapped. Any other HTTP status throws
 * ArgumentOutOfRangeException. A missing or unrecognized token throws ArgumentException. Tokens
 * are matched without regard to case, and several spellings lead to one status.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    public static class PhoneHomeStatusMapper
    {
        /// <summary>
        /// The body must be non-null even when empty, because the private helpers index into it
        /// without checking. The null return exists only for 4xx replies whose token is on the
        /// transient list.
        /// </summary>
        public static LicenseStatus? FromTokenResponse(int httpStatus, JObject body)
        {
            if (body == null)
            {
                throw new ArgumentNullException(nameof(body));
            }

            if (httpStatus >= 200 && httpStatus < 300)
            {
                return MapSuccessBody(body);
            }

            if (httpStatus >= 400 && httpStatus < 500)
            {
                return MapClientErrorBody(body, httpStatus);
            }

            throw new ArgumentOutOfRangeException(
                nameof(httpStatus),
                httpStatus,
                "licensing server status mapper only handles 2xx and 4xx responses. 5xx and other statuses are transient and must be retried by the caller.");
        }

        /// <summary>
        /// Applies exactly the same rules as FromTokenResponse; the two differ only in name.
        /// </summary>
        public static LicenseStatus? FromVerifyResponse(int httpStatus, JObject body)
        {
            if (body == null)
            {
                throw new ArgumentNullException(nameof(body));
            }

            if (httpStatus >= 200 && httpStatus < 300)
            {
                return MapSuccessBody(body);
            }

            if (httpStatus >= 400 && httpStatus < 500)
            {
                return MapClientErrorBody(body, httpStatus);
            }

            throw new ArgumentOutOfRangeException(
                nameof(httpStatus),
                httpStatus,
                "licensing server status mapper only handles 2xx and 4xx responses. 5xx and other statuses are transient and must be retried by the caller.");
        }

        /// <summary>
        /// A 2xx reply must carry a known "status" value. For example, {"status":"Trial_Active"} is
        /// lower-cased to "trial_active" and gives TrialActive. {"status":""} and
        /// {"status":"pending"} both throw.
        /// </summary>
        private static LicenseStatus MapSuccessBody(JObject body)
        {
            string wireStatus = ReadString(body, "status");
            if (string.IsNullOrEmpty(wireStatus))
            {
                throw new ArgumentException(
                    "licensing server 2xx response body has no recognized 'status' field.",
                    nameof(body));
            }

            LicenseStatus mapped;
            if (!TryMapStatusToken(wireStatus, out mapped))
            {
                throw new ArgumentException(
                    "licensing server 2xx response body has an unrecognized 'status' value: '" + wireStatus + "'.",
                    nameof(body));
            }

            return mapped;
        }

        private static LicenseStatus? MapClientErrorBody(JObject body, int httpStatus)
        {
            // "code" takes precedence. An empty "code" reads as null, so
            // {"code":"","error":"suspended"} falls back to "error" and gives Suspended.
            string errorToken = ReadString(body, "code");
            if (string.IsNullOrEmpty(errorToken))
            {
                errorToken = ReadString(body, "error");
            }

            if (string.IsNullOrEmpty(errorToken))
            {
                throw new ArgumentException(
                    "licensing server " + httpStatus + " response body has no 'code' or 'error' field identifying the failure.",
                    nameof(body));
            }

            // The transient check runs before mapping, so tokens such as "rate_limited" return
            // null rather than throwing as unrecognized.
            if (IsTransientErrorToken(errorToken))
            {
                return null;
            }

            LicenseStatus mapped;
            if (!TryMapStatusToken(errorToken, out mapped))
            {
                throw new ArgumentException(
                    "licensing server " + httpStatus + " response carries an unrecognized failure code: '" + errorToken + "'.",
                    nameof(body));
            }

            return mapped;
        }

        /// <summary>
        /// Every group listed here returns true, so all of these tokens give a null status rather
        /// than a mapped one. Matching uses ToLowerInvariant, so "Rate_Limited" counts as well.
        /// </summary>
        private static bool IsTransientErrorToken(string token)
        {
            switch (token.ToLowerInvariant())
            {
                case "rate_limited":
                case "unauthorized":
                case "internal_server_error":
                case "forbidden":
                case "invalid_scope":
                case "already_bound":
                    return true;

                case "license_not_found":
                    return true;

                case "device_rejected":
                case "devicerejected":
                case "device_retired":
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// On a miss, status is set to Invalid and false is returned; the callers throw on false
        /// instead of using that value. "expired" and "license_expired" lead to MaintenanceExpired
        /// just as "maintenance_expired" does. "released" gives Unactivated, and
        /// "device_limit_exceeded" gives DeviceRejected.
        /// </summary>
        private static bool TryMapStatusToken(string token, out LicenseStatus status)
        {
            switch (token.ToLowerInvariant())
            {
                case "active":
                case "bound":
                    status = LicenseStatus.Active;
                    return true;

                case "trial":
                case "trialactive":
                case "trial_active":
                    status = LicenseStatus.TrialActive;
                    return true;

                case "trialexpired":
                case "trial_expired":
                    status = LicenseStatus.TrialExpired;
                    return true;

                case "released":
                    status = LicenseStatus.Unactivated;
                    return true;

                case "invalid":
                case "invalid_entitlement":
                case "signature_invalid":
                case "signature_failure":
                    status = LicenseStatus.Invalid;
                    return true;

                case "product_mismatch":
                case "productmismatch":
                    status = LicenseStatus.ProductMismatch;
                    return true;

                case "device_limit_exceeded":
                    status = LicenseStatus.DeviceRejected;
                    return true;

                case "suspended":
                    status = LicenseStatus.Suspended;
                    return true;

                case "maintenance_expired":
                case "maintenanceexpired":
                    status = LicenseStatus.MaintenanceExpired;
                    return true;

                case "expired":
                case "license_expired":
                    status = LicenseStatus.MaintenanceExpired;
                    return true;

                default:
                    status = LicenseStatus.Invalid;
                    return false;
            }
        }

        /// <summary>
        /// There is no null check on body because both public entry points reject a null body
        /// first. As elsewhere, non-string tokens are turned into text and an empty value gives
        /// null.
        /// </summary>
        private static string ReadString(JObject body, string fieldName)
        {
            JToken token = body[fieldName];
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }

            string value = token.Type == JTokenType.String ? (string)token : token.ToString();
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
