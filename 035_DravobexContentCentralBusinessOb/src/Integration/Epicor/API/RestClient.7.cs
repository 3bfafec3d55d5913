namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
	using System;
	using System.Net;
	using System.Security.Policy;



	using System.Net.Http;
	using EpicorRestAPI;
	using static IntegrationApplication.Epicor;
	using Microsoft.SqlServer.Server;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Allows Epicor REST API to create the AP Invoice and other related operations.
	/// </summary>
	public partial class RestClient : IDisposable
	{
		private sealed partial class RestClientInternal : MarshalByRefObject, IDisposable
		{
			#region *** Private Methods ***

			/// <summary>
			/// Runs the Epicor business object BO method inside an <see cref="AppDomain"/>.
			/// </summary>
			/// <param name="service">The Epicor service name (e.g. "Erp.BO.APInvoiceSvc").</param>
			/// <param name="method">The method on the service (e.g. "CreateWholeInvoice").</param>
			/// <param name="iData">The data to send to Epicor.</param>
			/// <param name="eventLogger">The event logger async delegate.</param>
			/// <param name="callContext">The <see cref="CallContextHeader" /> to use (optional).</param>
			/// <param name="successStatus">The status for a successful call. Default is OK (200).</param>
			/// <returns>
			/// The data object.
			/// </returns>
			private static dynamic CallServiceBoPost(string service, string method, dynamic iData, EpicorRequestLogger eventLogger, CallContextHeader callContext = null, HttpStatusCode successStatus = HttpStatusCode.OK)
			{
				return CallServiceBoInternal(service, HttpMethod.Post, method, iData, eventLogger, callContext, successStatus);
			}

			/// <summary>
			/// Runs the Epicor business object BO method inside an <see cref="AppDomain"/>.
			/// </summary>
			/// <param name="service">The Epicor service name (e.g. "Erp.BO.APInvoiceSvc").</param>
			/// <param name="method">The method on the service (e.g. "CreateWholeInvoice").</param>
			/// <param name="iData">The data to send to Epicor.</param>
			/// <param name="eventLogger">The event logger async delegate.</param>
			/// <param name="callContext">The <see cref="CallContextHeader" /> to use (optional).</param>
			/// <param name="successStatus">The status for a successful call. Default is OK (200).</param>
			/// <returns>
			/// The data object.
			/// </returns>
			private static dynamic CallServiceBoPatch(string service, string method, dynamic iData, EpicorRequestLogger eventLogger, CallContextHeader callContext = null, HttpStatusCode successStatus = HttpStatusCode.OK)
			{
				return CallServiceBoInternal(service, new HttpMethod("PATCH"), method, iData, eventLogger, callContext, successStatus);
			}

			/// <summary>
			/// Runs the Epicor business object BO method inside an <see cref="AppDomain"/>.
			/// </summary>
			/// <param name="service">The Epicor service name (e.g. "Erp.BO.APInvoiceSvc").</param>
			/// <param name="httpMethod">The <see cref="HttpMethod"/> (e.g. "POST" or HttpMethod.Post).</param>
			/// <param name="method">The method on the service (e.g. "CreateWholeInvoice").</param>
			/// <param name="iData">The data to send to Epicor.</param>
			/// <param name="eventLogger">The event logger async delegate.</param>
			/// <param name="callContext">The <see cref="CallContextHeader" /> to use (optional).</param>
			/// <param name="successStatus">The status for a successful call. Default is OK (200).</param>
			/// <returns>
			/// The data object.
			/// </returns>
			/// <exception cref="ArgumentException">If the 
			/// <see cref="HttpMethod"/> (<paramref name="httpMethod"/>) is not HttpMethod.Post (POST) or PATCH is not the value.</exception>
			private static dynamic CallServiceBoInternal(string service, HttpMethod httpMethod, string method, dynamic iData, EpicorRequestLogger eventLogger, CallContextHeader callContext, HttpStatusCode successStatus)
			{
				EpicorBoMethodDelegate boDelegate = null;

				// HttpMethod overloads == to compare method names, so a newly built "PATCH"
				// instance matches here. Any other verb is rejected before a request is sent.
				if (httpMethod == HttpMethod.Post)
					boDelegate = EpicorRest.BoPost;
				else if (httpMethod == new HttpMethod("PATCH"))
					boDelegate = EpicorRest.BoPatch;
				else
					throw new ArgumentException($"If the HttpMethod \"{httpMethod}\" is need for Epicor export, it needs to be implemented by a developer.", nameof(httpMethod));

				var response = boDelegate(service, method, iData, callContext);

				// Logged before the status check so failed replies are recorded too.
				eventLogger.LogRequestAndResponse(service + " " + method, response);

				// Success means exactly the expected status. Any other code is an error, including
				// other 2xx codes such as 201 when 200 was expected.
				if (response.ResponseStatus != successStatus)
				{
					// Carries the sent data and the full response so the caller can report what
					// Epicor rejected.
					throw new RestApiException(service, method, httpMethod, iData, response);
				}

				return response;
			}

			/// <summary>
			/// Month, day and hour have no leading zeros, and the clock is 12-hour. The AM/PM
			/// designator comes from the current culture.
			/// </summary>
			private static string DateToString(DateTime value) => value.ToString("M/d/yyyy h:mm:ss tt");

			/// <summary>
			/// Create a new instance of <see cref="RestClientInternal" /> in its own <see cref="AppDomain" />.
			/// </summary>
			/// <returns>
			/// The new instance.
			/// </returns>
			public static RestClientInternal Create(SettingsReadOnly settings)
			{
				// Reuses the caller's evidence and setup information so the new domain resolves
				// assemblies and configuration the same way. A fresh Guid keeps each domain name
				// unique.
				AppDomain domain = AppDomain.CreateDomain(Guid.NewGuid().ToString(), AppDomain.CurrentDomain.Evidence, AppDomain.CurrentDomain.SetupInformation);

				var type = typeof(RestClientInternal);

				// Builds the object inside the new domain and returns a proxy to the caller. The
				// public instance constructor must accept exactly (settings, handler), and both
				// arguments must be able to cross the domain boundary.
				var result = (RestClientInternal)domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName, false, System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, new object[] { settings, TheSystem.WriteEventLogEntryHandler }, null, null);

				return result;
			}

			#region IDisposable Support

			public void Dispose(bool disposing)
			{
				// Guards against unloading twice when Dispose is called more than once.
				if (!_disposedValue)
				{
					if (disposing)
					{
						// Calls arrive through the remoting proxy, so this runs inside the
						// instance's own domain; CurrentDomain is therefore the domain made by
						// Create, not the caller's.
						AppDomain.Unload(AppDomain.CurrentDomain);
					}

					_disposedValue = true;
				}
			}

			public void Dispose()
			{
				Dispose(true);
				// Suppressing finalization is harmless here, as the class declares no finalizer.
				GC.SuppressFinalize(this);
			}

			#endregion

			#endregion
		}
	}
}
