/*
 * Registers an installation with the licensing server over HTTP and turns the reply into an
 * InstallPushResult. Push is a blocking wrapper that calls PushAsync with DefaultTimeout and turns
 * any exception that escapes into a transient failure. PushAsync gets the base URL from
 * PhoneHomeUrlResolver, posts a JSON body and then sorts the outcome. Timeouts, request errors and
 * 5xx replies are transient, 2xx is success with the fields from the reply, and any other status
 * is a non-transient failure. ParseJsonOrEmpty and ReadString make a missing or malformed reply
 * body give null fields instead of throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    public static class PhoneHomeInstallClient
    {
        /// <summary>
        /// Eight seconds; Push uses it as the HttpClient timeout for the whole request.
        /// </summary>
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(8);

        public static InstallPushResult Push(
            string deviceId,
            string productId,
            string companyName,
            string contactEmail,
            string contactPhone,
            string ccVersion,
            string machineHostname)
        {
            // GetAwaiter().GetResult() blocks the calling thread and rethrows the task's own
            // exception rather than an AggregateException. The catch therefore reports a readable
            // type name, for example "InvalidOperationException", as ErrorCode.
            try
            {
                Task<InstallPushResult> task = PushAsync(deviceId, productId, companyName, contactEmail, contactPhone, ccVersion, machineHostname, DefaultTimeout);
                return task.GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                return new InstallPushResult
                {
                    IsSuccess = false,
                    IsTransientFailure = true,
                    HttpStatus = 0,
                    ErrorCode = ex.GetType().Name,
                };
            }
        }

        public static async Task<InstallPushResult> PushAsync(
            string deviceId,
            string productId,
            string companyName,
            string contactEmail,
            string contactPhone,
            string ccVersion,
            string machineHostname,
            TimeSpan timeout)
        {
            string baseUrl = PhoneHomeUrlResolver.GetBaseUrl();
            string endpoint = baseUrl + "/api/install/register";

            // Null arguments are sent as empty strings so every key is always present in the JSON.
            // A null or empty productId becomes "content-central". The hostname travels under the
            // key machine_type.
            var requestBody = new
            {
                device_id = deviceId ?? string.Empty,
                product = string.IsNullOrEmpty(productId) ? "content-central" : productId,
                company = companyName ?? string.Empty,
                contact_email = contactEmail ?? string.Empty,
                contact_phone = contactPhone ?? string.Empty,
                cc_version = ccVersion ?? string.Empty,
                machine_type = machineHostname ?? string.Empty,
            };
            string requestJson = JsonConvert.SerializeObject(requestBody);

            // Each call builds its own HttpClient with the given timeout and disposes it along
            // with the content when the method returns.
            using (var http = new HttpClient { Timeout = timeout })
            using (var content = new StringContent(requestJson, Encoding.UTF8, "application/json"))
            {
                HttpResponseMessage response;
                string responseBody;
                int httpStatus;
                JObject body;

                try
                {
                    // When the HttpClient timeout expires it surfaces as TaskCanceledException,
                    // which is why that case is reported as ErrorCode "timeout".
                    response = await http.PostAsync(endpoint, content).ConfigureAwait(false);
                    responseBody = response.Content == null
                        ? string.Empty
                        : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    return new InstallPushResult
                    {
                        IsSuccess = false,
                        IsTransientFailure = true,
                        HttpStatus = 0,
                        ErrorCode = "timeout",
                    };
                }
                catch (HttpRequestException ex)
                {
                    return new InstallPushResult
                    {
                        IsSuccess = false,
                        IsTransientFailure = true,
                        HttpStatus = 0,
                        ErrorCode = ex.GetType().Name,
                    };
                }

                // The checks run in this order: 5xx is transient, 2xx is success, and everything
                // else (1xx, 3xx, 4xx) is a non-transient failure. For example, 404 with
                // {"error":"x"} gives IsSuccess false, IsTransientFailure false and ErrorCode "x".
                httpStatus = (int)response.StatusCode;
                body = ParseJsonOrEmpty(responseBody);

                if (httpStatus >= 500)
                {
                    return new InstallPushResult
                    {
                        IsSuccess = false,
                        IsTransientFailure = true,
                        HttpStatus = httpStatus,
                        ErrorCode = ReadString(body, "error"),
                    };
                }

                if (httpStatus >= 200 && httpStatus < 300)
                {
                    return new InstallPushResult
                    {
                        IsSuccess = true,
                        IsTransientFailure = false,
                        HttpStatus = httpStatus,
                        InstallId = ReadString(body, "install_id"),
                        Status = ReadString(body, "status"),
                        LicenseKey = ReadString(body, "license_key"),
                    };
                }

                return new InstallPushResult
                {
                    IsSuccess = false,
                    IsTransientFailure = false,
                    HttpStatus = httpStatus,
                    ErrorCode = ReadString(body, "error"),
                };
            }
        }

        /// <summary>
        /// Returns an empty JObject for a null or empty body, or for any text JObject.Parse
        /// rejects, including a JSON array or a bare value. Callers then read null fields instead
        /// of handling a parse error.
        /// </summary>
        private static JObject ParseJsonOrEmpty(string body)
        {
            if (string.IsNullOrEmpty(body))
            {
                return new JObject();
            }

            try
            {
                return JObject.Parse(body);
            }
            catch
            {
                return new JObject();
            }
        }

        private static string ReadString(JObject body, string key)
        {
            if (body == null)
            {
                return null;
            }

            // The indexer returns null for a missing key, so a missing key and an explicit JSON
            // null both come back as null.
            JToken token = body[key];
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }

            // Non-string tokens are turned into text with ToString, so {"install_id":42} gives
            // "42". An empty string is returned as null.
            string value = token.Type == JTokenType.String ? (string)token : token.ToString();
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
