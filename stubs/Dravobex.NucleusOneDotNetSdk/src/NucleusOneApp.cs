// Stand-in for the cloud service SDK's entry point: options, the organization list and the HTTP calls every level shares.
using System;
using System.Net;
using System.Threading.Tasks;
using Dravobex.NucleusOneDotNetSdk.Common.Model;
using Dravobex.NucleusOneDotNetSdk.Hierarchy;
using Dravobex.NucleusOneDotNetSdk.Model;
using Dravobex.NucleusOneDotNetSdk.Utilities;

namespace Dravobex.NucleusOneDotNetSdk
{
	/// <summary>Where the service is and the key every call carries.</summary>
	[Serializable]
	public class NucleusOneOptions
	{
		public NucleusOneOptions(string apiBaseUrl, string apiKey)
		{
			ApiBaseUrl = apiBaseUrl;
			ApiKey = apiKey;
		}

		/// <summary>No address is built in: calls fail until one is configured.</summary>
		public string ApiBaseUrl { get; private set; }

		public string ApiKey { get; private set; }
	}

	[Serializable]
	public class NucleusOneApp
	{
		public NucleusOneApp(NucleusOneOptions options)
		{
			Options = options;
		}

		public NucleusOneOptions Options { get; private set; }

		public NucleusOneAppOrganization Organization(string organizationId)
		{
			return new NucleusOneAppOrganization(this, organizationId);
		}

		public async Task<QueryResult<OrganizationForClientCollection>> GetOrganizations(string cursor = null)
		{
			var page = await ApiClient.Send<ApiPage<OrganizationForClient>>(this, "GET", "organizations" + ApiClient.Cursor(cursor), null);
			return new QueryResult<OrganizationForClientCollection>(new OrganizationForClientCollection(page.Items, this), page.Cursor);
		}
	}

	public static class NucleusOne
	{
		/// <summary>Readies the process for the service's HTTPS calls (TLS 1.2).</summary>
		public static Task InitializeSdk()
		{
			ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
			return Task.CompletedTask;
		}
	}

	/// <summary>The service answered with a status other than success.</summary>
	public class NucleusOneHttpException : Exception
	{
		public NucleusOneHttpException(HttpStatusCode status, string message)
			: base(message)
		{
			Status = status;
		}

		public HttpStatusCode Status { get; private set; }
	}
}
