using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Reflection;
using System.Web;
using Newtonsoft.Json;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CCWebServices.Licensing;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101
{
	#region CCServiceBehaviorAttribute
	/// <summary>
	/// The 'CCServiceBehaviorAttributeAttribute' models a custom IServiceBehavior. 
	/// This IServiceBehavior maps an operation name to a CCServiceBehaviorAttribute.
	/// This allows the caller to decorate ServiceContract methods to designate if the
	/// method should be checked for valid SQL connections and if it requires authentication.
	/// Decorating ServiceContract methods with this attribute also allows developers to
	/// not have to add the CCServiceBehavior resource configuration in the WCF services'
	/// config file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	public class CCServiceBehaviorAttribute : Attribute, IServiceBehavior
	{
		#region Fields
		/// <summary>
		/// All three checks default to on. Operations without this attribute get a default
		/// instance, so they are checked for SQL, authenticated and CORS-enabled.
		/// </summary>
		bool _testSql = true;
		bool _authenticate = true;
		bool _allowCorsRequests = true;
		#endregion

		#region Public Properties
		/// <summary>
		/// 'TestSql' indicates if the associated WCF ServiceOperation MUST check to see if the configured
		/// SQL server database is valid from within its ServiceContract implemenation method.
		/// </summary>
		public bool TestSql
		{
			get { return _testSql; }
			set { _testSql = value; }
		}

		/// <summary>
		/// 'Authenticate' indicates if the associated WCF ServiceOperation MUST authenticate
		/// the user credentials located in the xml SOAP request Message from within its ServiceContract implemenation method.
		/// </summary>
		public bool Authenticate
		{
			get { return _authenticate; }
			set { _authenticate = value; }
		}
		/// <summary>
		/// 'AllowCorsRequests' indicates if the associated WCF ServiceOperation should respond to cross-origin resource sharing request.
		/// </summary>
		public bool AllowCorsRequests
		{
			get { return _allowCorsRequests; }
			set { _allowCorsRequests = value; }
		}
		#endregion

		#region IServiceBehavior Implementation
		/// <summary>
		/// Provides the ability to inspect the service host and the service description to 
		/// confirm that the service can run successfully.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="serviceHostBase"></param>
		public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }
		/// <summary>
		/// Provides the ability to pass custom data to binding elements to support the contract implementation.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="serviceHostBase"></param>
		/// <param name="endpoints"></param>
		/// <param name="bindingParameters"></param>
		public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }
		/// <summary>
		/// Provides the ability to control execution over a contract.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="serviceHostBase"></param>
		/// <exception cref="System.ServiceModel.FaultException" />
		public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) {
			// Add our service host extension
			CCServiceHostExtension serviceHostExtension = new CCServiceHostExtension();
			// CCOperationInvoker finds this extension on the host at every call, so it must be
			// added before any operation is dispatched.
			serviceHostBase.Extensions.Add(serviceHostExtension);
			foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints) {
				foreach (OperationDescription operationDescription in endpoint.Contract.Operations) {
					InterfaceMapping map;
					// GetInterfaceMap throws when the service type does not implement the
					// contract. Such an operation gets no map entry and no CCOperationBehavior.
					try {
						map = GetInterfaceMapIncludingInherited(serviceHostBase.Description.ServiceType, endpoint.Contract.ContractType);
					}
					catch {
						continue;
					}
					MethodInfo[] contractMethods = GetInterfaceMethodsIncludingInherited(endpoint.Contract.ContractType);
					var opLambda = operationDescription;
					// An interface method matches only when its [OperationContract] sets Name to
					// exactly the operation name. First throws when no method matches.
					MethodInfo interfaceMethod = contractMethods.First(imi => ((OperationContractAttribute[])imi.GetCustomAttributes(typeof(OperationContractAttribute), false)).Any(oca => string.Compare(oca.Name, opLambda.Name, StringComparison.InvariantCulture) == 0));
					// The map key is the implementing method's name, but Invoke looks it up by
					// operation name. The two must be equal, or the lookup at call time throws
					// KeyNotFoundException.
					MethodInfo methodInfo = map.TargetMethods.First((mi => string.Compare(mi.Name, interfaceMethod.Name, StringComparison.InvariantCulture) == 0));
					var attrs = (CCServiceBehaviorAttribute[])methodInfo.GetCustomAttributes(typeof(CCServiceBehaviorAttribute), false);
					// When several endpoints expose the same operation, the first one visited sets
					// the entry.
					if (!serviceHostExtension.OperationNameToAttributeMap.ContainsKey(methodInfo.Name)) {
						var behaviorAtt = new CCServiceBehaviorAttribute();
						if (attrs.Count() > 0) {
							behaviorAtt = attrs[0];
						}
						serviceHostExtension.OperationNameToAttributeMap.Add(methodInfo.Name, behaviorAtt);
					}
					// The same OperationDescription can be reached through more than one endpoint.
					// Without this check its invoker would be wrapped twice.
					if (operationDescription.Behaviors.Find<CCOperationBehavior>() == null) {
						operationDescription.Behaviors.Add(new CCOperationBehavior());
					}
				}
			}
		}
		/// <summary>
		/// Obtains all methods from the interface and its base interfaces
		/// </summary>
		/// <param name="interfaceType"></param>
		/// <returns></returns>
		private static MethodInfo[] GetInterfaceMethodsIncludingInherited(Type interfaceType) {
			// GetInterfaces on an interface already returns every inherited interface, flattened.
			// The contract itself is listed first.
			var interfaces = new[] { interfaceType }.Concat(interfaceType.GetInterfaces());
			List<MethodInfo> methodList = new List<MethodInfo>(16);
			foreach (var @interface in interfaces) {
				MethodInfo[] methods = @interface.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
				if (methods.Length > 0) {
					methodList.AddRange(methods);
				}
			}
			return methodList.ToArray();
		}

		/// <summary>
		/// GetInterfaceMap on a derived interface covers only the methods it declares. Each base
		/// map appends equal-length arrays, so InterfaceMethods and TargetMethods stay
		/// index-aligned.
		/// </summary>
		private static InterfaceMapping GetInterfaceMapIncludingInherited(Type serviceType, Type interfaceType) {
			var baseInterfaces = interfaceType.GetInterfaces();
			var map = serviceType.GetInterfaceMap(interfaceType);
			foreach (var baseInterface in baseInterfaces) {
				var baseMap = serviceType.GetInterfaceMap(baseInterface);
				if (baseMap.InterfaceMethods.Length > 0) {
					map.InterfaceMethods = map.InterfaceMethods.Concat(baseMap.InterfaceMethods).ToArray();
				}
				if (baseMap.TargetMethods.Length > 0) {
					map.TargetMethods = map.TargetMethods.Concat(baseMap.TargetMethods).ToArray();
				}
			}
			return map;
		}
		#endregion
	}
	#endregion

	#region CCOperationInvoker
	/// <summary>
	/// The 'CCOperationInvoker' is a custome implementation of IOperationInvoker. 
	/// This customer invoker determines if a particular operation must first test
	/// the SQL database's version. It also determines if it must authenticate
	/// the user's credentials from the caller.
	/// </summary>
	public class CCOperationInvoker : IOperationInvoker
	{
		#region Fields
		/// <summary>
		/// The key into CCServiceHostExtension.OperationNameToAttributeMap for this operation.
		/// </summary>
		readonly string _operationName;
		readonly IOperationInvoker _operationInvoker;
		#endregion

		#region Constructor
		public CCOperationInvoker(string operationName, IOperationInvoker operationInvoker)
		{
			_operationName = operationName;
			_operationInvoker = operationInvoker;
		}
		#endregion

		#region IOperationInvoker Implementation
		public object[] AllocateInputs()
		{
			return _operationInvoker.AllocateInputs();
		}

		public object Invoke(object instance, object[] inputs, out object[] outputs)
		{
			CCServiceBehaviorAttribute behavAtt = OperationContext.Current.Host.Extensions.Find<CCServiceHostExtension>().OperationNameToAttributeMap[_operationName];
			// The CORS header is added before any check that can throw.
			if (behavAtt.AllowCorsRequests) {
				BusinessObjects.Web.Http.AddCorsResponseHeaderIfPermissible();
			}
			if (behavAtt.TestSql)
			{
				DB db = new DB();
				db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
			}

			// The licence check runs for every wrapped operation, whatever the attribute flags
			// are.
			LicenseGuard.EnsureValid();

			if (behavAtt.Authenticate)
			{
				try
				{
					RequesterCredentials requesterCredentials = null;
					ContentDirectorRequesterCredentials ctrc = null;
					// The namespace literal must stay equal to
					// Constants.DataContractsNamespace_20100101, or the SOAP header is not found.
					int headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("RequesterCredentials", "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/");
					if (headerIndex > -1)
					{
						requesterCredentials = OperationContext.Current.IncomingMessageHeaders.GetHeader<RequesterCredentials>(headerIndex);
					}
					else
					{
						// Look for JSON header...
						string userCredentialsHeaderValue = WebOperationContext.Current.IncomingRequest.Headers["RequesterCredentials"];
						if (!string.IsNullOrEmpty(userCredentialsHeaderValue))
						{
							requesterCredentials = JsonConvert.DeserializeObject<RequesterCredentials>(userCredentialsHeaderValue);
						}
					}
					// ContentDirector credentials are read only from SOAP message headers, never
					// from an HTTP header.
					int headerIndexCTRC = OperationContext.Current.IncomingMessageHeaders.FindHeader("ContentDirectorRequesterCredentials", "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/");
					if (headerIndexCTRC > -1)
					{
						ctrc = OperationContext.Current.IncomingMessageHeaders.GetHeader<ContentDirectorRequesterCredentials>(headerIndexCTRC);
					}

					// Check Authentication Information...
					if (requesterCredentials == null && ctrc == null)
					{
						throw new MessageHeaderException("Credentials header not found.");
					}
					// When both headers arrive, user credentials win and the ContentDirector token
					// is ignored.
					if (requesterCredentials != null)
					{
						var result = User.Authenticate(requesterCredentials.Domain, requesterCredentials.Username, requesterCredentials.Password);
						switch (result)
						{
							case AuthenticationResult.Success:
								// Load up the user data...
								User user = new User();
								// Authentication can succeed while the load fails. The caller
								// still gets the generic credential message.
								if (!user.LoadByOptionalDomainAndUsername(requesterCredentials.Domain, requesterCredentials.Username))
								{
									throw new System.Security.Authentication.AuthenticationException("Invalid username or password.");
								}
								// Push this user to the instance if it implements our 'WebServiceBase'
								var authUserInstance = instance as IAuthenticatedUser;
								if (authUserInstance != null)
								{
									authUserInstance.AuthenticatedUser = user;
								}
								break;

							case AuthenticationResult.AccountDisabled:
								throw new System.Security.Authentication.AuthenticationException("Account disabled.");

							case AuthenticationResult.Failure:
								throw new System.Security.Authentication.AuthenticationException("Invalid username or password.");

							case AuthenticationResult.PasswordExpired:
								throw new System.Security.Authentication.AuthenticationException("Your password is expired and must be changed.");

							default:
								throw new System.Security.Authentication.AuthenticationException("Authentication failed.");
						}
					}
					else if (ctrc != null)
					{
						var user = AuthenticateContentDirectorCredentials(ctrc);

						// Push this user to the instance if it implements our 'WebServiceBase'
						var authUserInstance = instance as IAuthenticatedUser;
						if (authUserInstance != null)
						{
							authUserInstance.AuthenticatedUser = user;
						}

						// Auditing runs only after the user has been pushed to the instance.
						AuditContentDirectorAuthentication(instance, user);
					}
					else
					{
						throw new System.Security.Authentication.AuthenticationException("Authentication failed.");
					}
				}
				catch (Exception e)
				{
					// Wrap the exception...
					throw new System.Security.Authentication.AuthenticationException("Authentication failed.", e);
				}
			}
			// This is reached only when every enabled check has passed.
			return _operationInvoker.Invoke(instance, inputs, out outputs);
		}
		/// <summary>
		/// A null header and a rejected token give the same message. AuthenticationNonce is not
		/// passed to the validation.
		/// </summary>
		public static User AuthenticateContentDirectorCredentials(ContentDirectorRequesterCredentials ctrc)
		{
			if (ctrc == null || !ContentDirectorAuthentication.ValidateUserToken(ctrc.UserId, ctrc.AuthenticationToken))
			{
				throw new System.Security.Authentication.AuthenticationException("Authentication failed.");
			}

			User user = new User();
			if (!user.LoadByPrimaryKey(ctrc.UserId))
			{
				throw new System.Security.Authentication.AuthenticationException("Invalid user ID.");
			}
			return user;
		}

		/// <summary>
		/// Records a user-admin log entry and a security alert whenever a ContentDirector shared-secret request
		/// authenticates as an administrator or as a user without a live web session. Best-effort only.
		/// </summary>
		private void AuditContentDirectorAuthentication(object instance, User user)
		{
			try
			{
				// Auditing is best-effort. Every exception is swallowed so that logging never
				// fails the request.
				if (user == null || !user.Id.HasValue) {
					return;
				}

				bool isAdmin = User.IsAdministrator(user.Id.Value);
				int liveWebSessions;
				try {
					// The cutoff passed is the current UTC time minus 30 minutes.
					liveWebSessions = LoginSessionCollection.CountActiveSessionsForUser(user.Id.Value, DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(30)));
				}
				catch {
					// -1 marks the session count as unknown.
					liveWebSessions = -1;
				}

				// Admins are always audited. Non-admins are audited only when the count is exactly
				// 0, so an unknown count (-1) is not audited for them.
				bool noLiveWebSession = liveWebSessions == 0;
				if (!isAdmin && !noLiveWebSession)
					return;

				// The address stays empty when there is no HTTP context.
				string ip = "";
				try {
					if (HttpContext.Current != null && HttpContext.Current.Request != null)
						ip = HttpContext.Current.Request.UserHostAddress ?? "";
				}
				catch { }

				string liveWebSessionsText = liveWebSessions < 0 ? "unknown" : liveWebSessions.ToString(CultureInfo.InvariantCulture);
				string description = string.Format(CultureInfo.InvariantCulture,
					"ContentDirector shared-secret authentication (edit-in-place). Operation='{0}'. Acted as user '{1}' (Id {2}). Administrator={3}. LiveWebSessions={4}. Investigate if this did not originate from a signed-in Content Central web user.",
					_operationName, user.DomainUserName ?? "", user.Id.Value, isAdmin, liveWebSessionsText);
				LogEntry.WriteUserAdminEvent(LogEntry.ActionType.Login, user, ip, description);

				// Also write the security alert to the event log
				var ctrcSource = instance as CCServiceBase;
				if (ctrcSource != null) {
					ctrcSource.WriteSecurityAlertEventLog(
						"Content Central security alert: " + description,
						isAdmin ? EventLogEntryType.Error : EventLogEntryType.Warning);
				}
			}
			catch { }
		}
		/// <summary>
		/// The action performed by the service
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="inputs"></param>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
		{
			// This passes straight through. The CORS, SQL, licence and credential checks run only
			// in Invoke.
			return _operationInvoker.InvokeBegin(instance, inputs, callback, state);
		}

		public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
		{
			return _operationInvoker.InvokeEnd(instance, out outputs, result);
		}

		public bool IsSynchronous
		{
			get { return _operationInvoker.IsSynchronous; }
		}
		#endregion
	}
	#endregion

	#region CCOperationBehavior
	/// <summary>
	/// The 'CCOperationBehavior' models a custom IOperationBehavior which determines
	/// if a given service operation should first test the SQL database's version and 
	/// also if it should authenticate the user making the service request.
	/// This custome implementation uses 'CCOperationInvoker'.
	/// </summary>
	public class CCOperationBehavior : IOperationBehavior
	{
		public void Validate(OperationDescription operationDescription) { }

		public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
		{
			// The original invoker is kept and called after the checks, so the operation itself
			// runs unchanged.
			var instruction = new CCOperationInvoker(operationDescription.Name, dispatchOperation.Invoker);
			dispatchOperation.Invoker = instruction;
		}

		public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation) { }

		public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters) { }
	}
	#endregion
	#region CCServiceHostExtension
	/// <summary>
	/// The 'CCServiceHostExtension' models a custom IExtension<ServiceHostBase>.
	/// This custom ServiceHost extension allows us to maintain the mapping of method
	/// names to CCServiceBehaviorAttribute instances.
	/// </summary>
	public class CCServiceHostExtension : IExtension<ServiceHostBase>
	{
		/// <summary>
		/// Entries are keyed by implementing method name and are filled in ApplyDispatchBehavior of
		/// CCServiceBehaviorAttribute.
		/// </summary>
		readonly Dictionary<string, CCServiceBehaviorAttribute> _operationNameToAttributeMap = new Dictionary<string, CCServiceBehaviorAttribute>();

		#region Public Properties
		public Dictionary<string, CCServiceBehaviorAttribute> OperationNameToAttributeMap
		{
			get { return _operationNameToAttributeMap; }
		}
		#endregion

		#region IExtension<ServiceHostBase> Implementation
		public void Attach(ServiceHostBase owner) { }
		public void Detach(ServiceHostBase owner) { }
		#endregion
	}
	#endregion

	#region CCServiceBase
	/// <summary>
	/// The 'CCServiceBase' models a custom WCF web service behavior and class from which
	/// all Content Central WCF web services should derive. This class implements
	/// IServiceBehavior and IErrorHandler in addition to containing some
	/// common methods for testing user and administrator permissions.
	/// </summary>
	public abstract class CCServiceBase : IServiceBehavior, IErrorHandler, IAuthenticatedUser
	{
		#region Protected Properties
        public User AuthenticatedUser { get; set; }
		protected abstract string EventSourceName { get; }
        protected Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition Edition { get; set; }
        protected User OperationUser { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// This runs each time a service instance is created. It throws unless the licence edition
		/// is Corporate, Enterprise or NoCPQ.
		/// </summary>
		protected CCServiceBase()
		{
			DB db = new DB();
			db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
            Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense license = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
            Edition = license.Edition;
            if (Edition != Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Corporate
                && Edition != Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Enterprise
                && Edition != Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.NoCPQ)
            {
                throw new ApplicationException("The web service feature is available in Content Central Enterprise and Corporate Editions.");
            }
		}
		#endregion

		#region IServiceBehavior Implementation
		/// <summary>
		/// Provides the ability to inspect the service host and the service description to 
		/// confirm that the service can run successfully.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="serviceHostBase"></param>
		public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }
		/// <summary>
		/// Provides the ability to pass custom data to binding elements to support the contract implementation.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="serviceHostBase"></param>
		/// <param name="endpoints"></param>
		/// <param name="bindingParameters"></param>
		public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }
		/// <summary>
		/// Provides the ability to control execution over a contract.
		/// </summary>
		/// <param name="serviceDescription"></param>
		/// <param name="serviceHostBase"></param>
		/// <exception cref="System.ServiceModel.FaultException" />
		public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) {
			// The instance registers itself on every channel dispatcher, so every unhandled
			// service error reaches HandleError.
			foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers) {
				channelDispatcher.ErrorHandlers.Add(this);
			}
		}
		#endregion

		#region IErrorHandler Implementation
		/// <summary>
		/// The fault is left untouched, so WCF's default fault reaches the client.
		/// </summary>
		public void ProvideFault(Exception error, MessageVersion version, ref Message fault) { }

		public bool HandleError(Exception error) {
			// Log the exception from here...
			WriteLogEntry(error, EventLogEntryType.Error);
			// Returning false leaves WCF's default error handling in place after the error is
			// logged.
			return false;
		}
		#endregion

		#region Protected Methods
		protected bool IsAdmin(Guid userId)
		{
			return User.IsAdministrator(userId);
		}

		protected bool IsDocTypeAdmin(Guid userId, Guid docTypeId)
		{
			BusinessObjects.DocTypePermission perms = BusinessObjects.DocTypePermission.GetUnifiedPermissions(docTypeId, userId, null, null, null, null);
			// Value throws when the unified permissions leave AllowDocTypeAdmin null.
			return perms.AllowDocTypeAdmin.Value;
		}

		protected bool IsAdminOrIsDocTypeAdmin(Guid userId, Guid docTypeId)
		{
			// Must be an Admin or a DocType Admin
			return IsAdmin(userId) || IsDocTypeAdmin(userId, docTypeId);
		}

		/// <summary>
		/// Loads the OperationUser property by the given userId...
		/// </summary>
		/// <param name="userId"></param>
		protected void LoadOperationUser(Guid userId)
		{
			// If they didn't give us a user id to act on behalf of, assume they mean
			// the authenticated user
			if (userId == Guid.Empty) {
				// OperationUser is null here when the operation ran without authentication.
				this.OperationUser = this.AuthenticatedUser;
			}
			else {
				this.OperationUser = new User();
				if (!this.OperationUser.LoadByPrimaryKey(userId)) {
					throw new Exception("The specified user ID does not exist.");
				}
			}
		}

		protected void VerifyAuthenticatedUserIsAdminOrDocTypeAdmin(Guid docTypeId)
		{
			// Must be an Admin or a DocType Admin
			if (!IsAdminOrIsDocTypeAdmin(AuthenticatedUser.Id.Value, docTypeId)) {
				throw new Exception("The authenticated user does not have permission to perform this action. To correct this error, authenticate as the provided user or authenticate as an Administrator");
			}
		}

		/// <summary>
		/// Verifies that the Authenticated User can act on behalf of the given user ID.
		/// </summary>
		/// <param name="userId"></param>
		protected void VerifyAuthenticatedUserCanActOnBehalfOf(Guid userId)
		{
			// Make sure the Authenticated User can act on behalf of the provided user ID
			if (userId != AuthenticatedUser.Id.Value) {
				// Check to see if the authenticated user is an administrator. If not, then throw an exception.
				if (!IsAdmin(AuthenticatedUser.Id.Value)) {
					throw new Exception("The authenticated user does not have permission to act on behalf of the provided user. To correct this error, authenticate as the provided user or authenticate as an Administrator");
				}
			}
		}

		/// <summary>
		/// Verifies that the Authenticated User can act on behalf of the given user ID.
		/// Authenticated user must be the user ID provided, an Administrator OR a DocType Administrator.
		/// </summary>
		/// <param name="userId"></param>
        protected void VerifyAuthenticatedUserCanActOnBehalfOf(Guid userId, Guid docTypeId)
		{
			// Make sure the Authenticated User can act on behalf of the provided user ID
			if (userId != AuthenticatedUser.Id.Value) {
				// Check to see if the authenticated user is an administrator. If not, then throw an exception.
				if (!IsAdminOrIsDocTypeAdmin(AuthenticatedUser.Id.Value, docTypeId)) {
					throw new Exception("The authenticated user does not have permission to act on behalf of the provided user. To correct this error, authenticate as the provided user, authenticate as an Administrator, or authenticate as a DocType Administrator.");
				}
			}
		}

		/// <summary>
		/// Writes an EventLog entry...
		/// </summary>
		/// <param name="message"></param>
		/// <param name="logType"></param>
		protected void WriteLogEntry(string message, EventLogEntryType logType)
		{
			// Failures, such as a missing event source, are swallowed so that logging never
			// replaces the original error.
			try {
				EventLog.WriteEntry(EventSourceName, message, logType);
			}
			catch { }
		}

		/// <summary>
		/// Writes a security alert EventLog entry.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="logType"></param>
		public void WriteSecurityAlertEventLog(string message, EventLogEntryType logType)
		{
			WriteLogEntry(message, logType);
		}

		/// <summary>
		/// Writes an EventLog entry...
		/// </summary>
		/// <param name="error"></param>
		/// <param name="logType"></param>
		protected void WriteLogEntry(Exception error, EventLogEntryType logType)
		{
			string errorMessageNest = "";
			// Wrapping lets the loop start with error itself, with one separator before each
			// deeper level. For example, A wrapping B logs A's text, the separator, then B's text.
			Exception currentError = new Exception("", error);
			while (currentError.InnerException != null) {
				if (errorMessageNest.Length > 0) {
					errorMessageNest += Environment.NewLine + Environment.NewLine + "== Inner Exception ==" + Environment.NewLine;
				}
				currentError = currentError.InnerException;
				errorMessageNest += currentError.ToString();
			}
			errorMessageNest += Environment.NewLine + Environment.NewLine;

			WriteLogEntry(errorMessageNest, logType);
		}
		#endregion
	}
	#endregion
}
