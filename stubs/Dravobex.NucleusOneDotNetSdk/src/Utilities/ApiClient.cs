// Stand-in for the cloud service SDK's transport: JSON requests to the configured base URL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dravobex.NucleusOneDotNetSdk.Utilities
{
	/// <summary>One page of a list the service returns.</summary>
	internal class ApiPage<T>
	{
		public T[] Items { get; set; }

		public string Cursor { get; set; }
	}

	internal static class ApiClient
	{
		private static readonly HttpClient _client = new HttpClient();

		internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			ContractResolver = new CamelCasePropertyNamesContractResolver(),
			NullValueHandling = NullValueHandling.Ignore
		};

		internal static string Cursor(string cursor)
		{
			return string.IsNullOrEmpty(cursor) ? string.Empty : "?cursor=" + Uri.EscapeDataString(cursor);
		}

		internal static string Query(IDictionary<string, string> values)
		{
			return "?" + string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value ?? string.Empty)));
		}

		internal static Task<T> Send<T>(NucleusOneApp app, string method, string path, object body)
		{
			HttpContent content = body == null ? null : new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
			return Send<T>(app, method, path, content);
		}

		internal static async Task<T> Send<T>(NucleusOneApp app, string method, string path, HttpContent content)
		{
			string baseUrl = app?.Options?.ApiBaseUrl;
			if (string.IsNullOrEmpty(baseUrl))
				throw new InvalidOperationException("No API base URL is configured for the service.");

			using (var request = new HttpRequestMessage(new HttpMethod(method), baseUrl.TrimEnd('/') + "/" + path))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", app.Options.ApiKey ?? string.Empty);
				request.Content = content;
				using (HttpResponseMessage response = await _client.SendAsync(request).ConfigureAwait(false))
				{
					string text = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						throw new NucleusOneHttpException(response.StatusCode, method + " " + path + " answered " + (int)response.StatusCode + " " + response.ReasonPhrase + ". " + text);
					return string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text, JsonSettings);
				}
			}
		}
	}
}
