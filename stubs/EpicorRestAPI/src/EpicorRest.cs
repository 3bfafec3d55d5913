// Stand-in for EpicorRestAPI.EpicorRest: business-object calls sent over HttpClient to the configured ERP host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace EpicorRestAPI
{
	/// <summary>
	/// Process-wide connection settings and the BO calls made with them. Each call is one request to
	/// https://{AppPoolHost}/{AppPoolInstance}/api/{v1|v2/odata}/{service}/{method}; a host that cannot be
	/// reached throws from the call.
	/// </summary>
	public static class EpicorRest
	{
		private static readonly HttpClient _client = new HttpClient();

		public static string AppPoolHost { get; set; }

		public static string AppPoolInstance { get; set; }

		public static string UserName { get; set; }

		public static string Password { get; set; }

		public static string APIKey { get; set; }

		public static EpicorRestVersion APIVersion { get; set; }

		/// <summary>The licence id claimed for the session, sent as the License header when set.</summary>
		public static Guid License { get; set; }

		/// <summary>One entry per request sent: verb, address and body.</summary>
		public static List<string> RequestLog { get; } = new List<string>();

		public static EpicorResponseObject BoGet(string iBO, string iMethod, Dictionary<string, string> iParams, CallContextHeader iCallContext)
		{
			string query = iParams == null || iParams.Count == 0
				? string.Empty
				: "?" + string.Join("&", iParams.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
			return Send(HttpMethod.Get, iBO, iMethod, query, null, iCallContext);
		}

		public static EpicorResponseObject BoPost(string iBO, string iMethod, object iData, CallContextHeader iCallContext)
		{
			return Send(HttpMethod.Post, iBO, iMethod, string.Empty, iData, iCallContext);
		}

		public static EpicorResponseObject BoPatch(string iBO, string iMethod, object iData, CallContextHeader iCallContext)
		{
			return Send(new HttpMethod("PATCH"), iBO, iMethod, string.Empty, iData, iCallContext);
		}

		private static EpicorResponseObject Send(HttpMethod verb, string service, string method, string query, object data, CallContextHeader callContext)
		{
			string address = "https://" + AppPoolHost + "/" + AppPoolInstance + "/api/"
				+ (APIVersion == EpicorRestVersion.V2 ? "v2/odata/" : "v1/")
				+ service + (string.IsNullOrEmpty(method) ? string.Empty : "/" + method) + query;
			string body = data == null ? null : (data as string ?? JsonConvert.SerializeObject(data));

			using (var request = new HttpRequestMessage(verb, address))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
					Convert.ToBase64String(Encoding.UTF8.GetBytes((UserName ?? string.Empty) + ":" + (Password ?? string.Empty))));
				if (!string.IsNullOrEmpty(APIKey))
					request.Headers.Add("X-API-Key", APIKey);
				if (License != Guid.Empty)
					request.Headers.Add("License", JsonConvert.SerializeObject(new { ClaimedLicense = License.ToString() }));
				if (callContext != null && !string.IsNullOrEmpty(callContext.Context))
					request.Headers.Add("ContextHeader", callContext.Context);
				if (body != null)
					request.Content = new StringContent(body, Encoding.UTF8, "application/json");

				lock (RequestLog)
					RequestLog.Add(verb.Method + " " + address + (body == null ? string.Empty : Environment.NewLine + body));

				using (HttpResponseMessage response = _client.SendAsync(request).GetAwaiter().GetResult())
				{
					// The server hands back its call context; the same header object carries it into the next step.
					if (callContext != null && response.Headers.TryGetValues("ContextHeader", out IEnumerable<string> context))
						callContext.Context = context.FirstOrDefault();
					return new EpicorResponseObject(response.StatusCode, response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
				}
			}
		}
	}
}
