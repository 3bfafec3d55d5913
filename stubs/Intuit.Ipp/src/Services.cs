// Stand-in for the QuickBooks Online SDK's service side (Core, Security, DataService, QueryFilter, Exception): queries and creates go to the company's REST endpoint.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Intuit.Ipp.Data;
using Intuit.Ipp.DataService;
using Intuit.Ipp.LinqExtender;
using Intuit.Ipp.Security;
using Newtonsoft.Json.Linq;

namespace Intuit.Ipp.Core
{
	public enum IntuitServicesType
	{
		QBO
	}
}

namespace Intuit.Ipp.Security
{
	/// <summary>Signs each request with the OAuth2 access token.</summary>
	public class OAuth2RequestValidator
	{
		public OAuth2RequestValidator(string accessToken)
		{
			AccessToken = accessToken;
		}

		public string AccessToken { get; private set; }
	}
}

namespace Intuit.Ipp.Exception
{
	/// <summary>The service refused a request; the message carries its fault text.</summary>
	public class IdsException : System.Exception
	{
		public IdsException(string message, int statusCode)
			: base(message)
		{
			StatusCode = statusCode;
		}

		public int StatusCode { get; private set; }
	}
}

namespace Intuit.Ipp.DataService
{
	public class ServiceContext
	{
		public ServiceContext(string realmId, Core.IntuitServicesType serviceType, OAuth2RequestValidator requestValidator, object configuration)
		{
			RealmId = realmId;
			ServiceType = serviceType;
			RequestValidator = requestValidator;
		}

		public string RealmId { get; private set; }

		public Core.IntuitServicesType ServiceType { get; private set; }

		public OAuth2RequestValidator RequestValidator { get; private set; }

		public IppConfiguration IppConfiguration { get; } = new IppConfiguration();
	}

	public class IppConfiguration
	{
		public BaseUrl BaseUrl { get; } = new BaseUrl();

		public MinorVersion MinorVersion { get; } = new MinorVersion();
	}

	/// <summary>No address is built in: the caller sets the one its company lives at.</summary>
	public class BaseUrl
	{
		/// <summary>
		/// This is null until the caller sets it, so every request through IdsRest.Send throws
		/// InvalidOperationException. The SDK instead starts with its production address.
		/// </summary>
		public string Qbo { get; set; }
	}

	public class MinorVersion
	{
		public string Qbo { get; set; }
	}

	public class DataService
	{
		private readonly ServiceContext _context;

		public DataService(ServiceContext context)
		{
			_context = context;
		}

		/// <summary>One page of every <typeparamref name="T"/>; startPosition counts from 1.</summary>
		public ReadOnlyCollection<T> FindAll<T>(T entity, int startPosition, int maxResults) where T : IntuitEntity
		{
			string query = "select * from " + typeof(T).Name + " startposition " + startPosition + " maxresults " + maxResults;
			return new ReadOnlyCollection<T>(IdsRest.Query(_context, query).OfType<T>().ToList());
		}

		/// <summary>Creates the entity and returns it as the service stored it.</summary>
		public T Add<T>(T entity) where T : IntuitEntity
		{
			string name = typeof(T).Name;
			JObject reply = IdsRest.Send(_context, HttpMethod.Post, name.ToLowerInvariant(), EntityJson.Write(entity));
			return reply[name].ToObject<T>();
		}
	}
}

namespace Intuit.Ipp.QueryFilter
{
	public enum QueryOperationType
	{
		query
	}

	public class QueryService<T>
	{
		private readonly ServiceContext _context;

		public QueryService(ServiceContext context)
		{
			_context = context;
		}

		/// <summary>Runs a query statement; with T = object each row comes back as the entity type the service names.</summary>
		public ReadOnlyCollection<T> ExecuteIdsQuery(string idsQuery, QueryOperationType operationType)
		{
			return new ReadOnlyCollection<T>(IdsRest.Query(_context, idsQuery).OfType<T>().ToList());
		}
	}
}

namespace Intuit.Ipp.LinqExtender
{
	/// <summary>The company REST calls the services share.</summary>
	internal static class IdsRest
	{
		private static readonly HttpClient _client = new HttpClient();

		internal static List<object> Query(ServiceContext context, string query)
		{
			JObject reply = Send(context, HttpMethod.Get, "query?query=" + Uri.EscapeDataString(query), null);
			var rows = new List<object>();
			if (reply["QueryResponse"] is JObject response)
			{
				foreach (JProperty set in response.Properties().Where(p => p.Value is JArray))
				{
					// The type is looked up only among the classes declared in this stub. A set
					// whose name matches none of them is skipped silently, so a query on such an
					// entity yields an empty list, where the SDK returns its rows.
					Type type = Type.GetType("Intuit.Ipp.Data." + set.Name);
					if (type != null)
						rows.AddRange(((JArray)set.Value).Select(row => row.ToObject(type)));
				}
			}
			return rows;
		}

		internal static JObject Send(ServiceContext context, HttpMethod method, string resource, JObject body)
		{
			string baseUrl = context.IppConfiguration.BaseUrl.Qbo;
			if (string.IsNullOrEmpty(baseUrl))
				throw new InvalidOperationException("No QuickBooks Online base URL is configured.");
			string address = baseUrl.TrimEnd('/') + "/v3/company/" + context.RealmId + "/" + resource;
			if (!string.IsNullOrEmpty(context.IppConfiguration.MinorVersion.Qbo))
				address += (resource.Contains("?") ? "&" : "?") + "minorversion=" + context.IppConfiguration.MinorVersion.Qbo;

			using (var request = new HttpRequestMessage(method, address))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", context.RequestValidator?.AccessToken ?? string.Empty);
				request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				if (body != null)
					request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
				using (HttpResponseMessage response = _client.SendAsync(request).GetAwaiter().GetResult())
				{
					string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					JObject reply = null;
					try { reply = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text); } catch (Newtonsoft.Json.JsonException) { }
					JToken fault = reply?["Fault"];
					if (!response.IsSuccessStatusCode || fault != null || reply == null)
					{
						string message = fault == null
							? ((int)response.StatusCode + " " + response.ReasonPhrase + " " + text).Trim()
							: string.Join("; ", fault["Error"]?.Select(e => (string)e["Message"] + ": " + (string)e["Detail"]) ?? new string[0]);
						throw new Exception.IdsException(message, (int)response.StatusCode);
					}
					return reply;
				}
			}
		}
	}

	/// <summary>Writes an entity the way the service reads it: only members that are set (and marked Specified where a flag exists).</summary>
	internal static class EntityJson
	{
		internal static JObject Write(object entity)
		{
			var json = new JObject();
			var properties = entity.GetType().GetProperties();
			foreach (var p in properties)
			{
				if (p.Name.EndsWith("Specified", StringComparison.Ordinal) || p.Name == "ItemElementName")
					continue;
				var flag = properties.FirstOrDefault(f => f.Name == p.Name + "Specified");
				if (flag != null && !(bool)flag.GetValue(entity))
					continue;
				object value = p.GetValue(entity);
				if (value == null)
					continue;
				string key = p.Name;
				if (key == "AnyIntuitObject")
				{
					var choice = properties.FirstOrDefault(f => f.Name == "ItemElementName");
					key = value.GetType().IsPrimitive || value is decimal || value is string
						? choice?.GetValue(entity).ToString() ?? key
						: value.GetType().Name;
				}
				json[key] = Value(value);
			}
			return json;
		}

		private static JToken Value(object value)
		{
			switch (value)
			{
				case string s: return s;
				case DateTime d: return d.ToString("yyyy-MM-dd");
				case Enum e: return e.ToString();
				case ReferenceType r: return r.name == null ? new JObject { ["value"] = r.Value } : new JObject { ["value"] = r.Value, ["name"] = r.name };
				case Array a: return new JArray(a.Cast<object>().Select(Value));
			}
			return value.GetType().IsPrimitive || value is decimal ? JToken.FromObject(value) : Write(value);
		}
	}
}
