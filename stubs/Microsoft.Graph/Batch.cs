// Stand-in for Microsoft.Graph v4: JSON batching ($batch) of several requests in one round trip, and reading the answers by step id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class BatchRequestContent
    {
        private readonly List<KeyValuePair<string, IBaseRequest>> _steps = new List<KeyValuePair<string, IBaseRequest>>();

        /// <summary>
        /// Adds the request as a step and returns the id its answer is read back by.
        /// </summary>
        public string AddBatchRequestStep(IBaseRequest request)
        {
            var requestId = Guid.NewGuid().ToString();
            _steps.Add(new KeyValuePair<string, IBaseRequest>(requestId, request));
            return requestId;
        }

        /// <summary>
        /// Each step's URL is given relative to the client's base URL, as the batch endpoint
        /// expects.
        /// </summary>
        internal string ToJson()
        {
            var requests = _steps.Select(step =>
            {
                var httpRequest = step.Value.GetHttpRequestMessage();
                var url = httpRequest.RequestUri.OriginalString;
                var baseUrl = step.Value.Client.BaseUrl;
                if (url.StartsWith(baseUrl, StringComparison.OrdinalIgnoreCase))
                {
                    url = url.Substring(baseUrl.Length);
                }
                return new Dictionary<string, object>
                {
                    { "id", step.Key },
                    { "method", httpRequest.Method.Method },
                    { "url", url }
                };
            }).ToList();

            return JsonSerializer.Serialize(new Dictionary<string, object> { { "requests", requests } });
        }
    }

    public class BatchResponseContent
    {
        private readonly HttpResponseMessage _batchResponse;
        private JsonDocument _responses;

        public BatchResponseContent(HttpResponseMessage batchResponse)
        {
            _batchResponse = batchResponse;
        }

        /// <summary>
        /// Reads the body of the step's answer as T. An unsuccessful step status becomes a
        /// ServiceException.
        /// </summary>
        public async Task<T> GetResponseByIdAsync<T>(string requestId)
        {
            if (_responses == null)
            {
                _responses = JsonDocument.Parse(await _batchResponse.Content.ReadAsStringAsync().ConfigureAwait(false));
            }

            foreach (var response in _responses.RootElement.GetProperty("responses").EnumerateArray())
            {
                if (response.GetProperty("id").GetString() != requestId)
                {
                    continue;
                }

                var status = response.GetProperty("status").GetInt32();
                var body = response.TryGetProperty("body", out var bodyElement) ? bodyElement.GetRawText() : null;
                if (status < 200 || status > 299)
                {
                    throw new ServiceException((System.Net.HttpStatusCode)status, body);
                }
                return body == null ? default(T) : GraphSerializer.Deserialize<T>(body);
            }

            return default(T);
        }
    }
}
