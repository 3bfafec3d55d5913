/*
 * Wraps every service operation in database-schema and license checks, logs unhandled errors, and
 * implements the version service. CCServiceBehaviorAttribute on a service class adds a
 * CCServiceHostExtension to the host, records one behavior attribute per implementing method name,
 * and attaches CCOperationBehavior to each operation. That behavior swaps the dispatcher's invoker
 * for a CCOperationInvoker, which reads the recorded attribute on each synchronous call.
 * CCServiceBase checks schema and edition whenever an instance is built and, as an error handler,
 * writes errors to the event log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Diagnostics;

namespace Dravobex.ContentCentral.CCWebServices.CCVersionService
{
    /// <summary>
    /// This class provides the operation behavior needed for the Content Central services.
    /// </summary>
    public class CCOperationBehavior : IOperationBehavior
    {
        public void Validate(OperationDescription operationDescription)
        {
        }

        /// <summary>
        /// Wraps whatever invoker WCF already set, so the original dispatch still runs after the
        /// checks; the operation name passed in is the key the invoker later looks up in the host
        /// extension's map.
        /// </summary>
        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.Invoker = new CCOperationInvoker(operationDescription.Name, dispatchOperation.Invoker);
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }
    }

    /// <summary>
    /// This class provides the operation invoker needed for the Content Central services.
    /// </summary>
    public class CCOperationInvoker : IOperationInvoker
    {
        #region Constructors
        public CCOperationInvoker(string operationName, IOperationInvoker operationInvoker)
        {
            this._operationName = operationName;
            this._operationInvoker = operationInvoker;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reports the inner invoker's mode, so WCF chooses Invoke or the Begin/End pair exactly as
        /// it would without the wrapper.
        /// </summary>
        public bool IsSynchronous
        {
            get
            {
                return this._operationInvoker.IsSynchronous;
            }
        }
        #endregion

        #region Functions - IOperationInvoker Members
        public object[] AllocateInputs()
        {
            return this._operationInvoker.AllocateInputs();
        }

        /// <summary>
        /// Runs the optional schema test and then the license test before the inner call; if either
        /// throws, the operation does not run. The host extension can be found because
        /// CCServiceBehaviorAttribute adds it before attaching CCOperationBehavior.
        /// </summary>
        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            var serviceHostExtension = System.ServiceModel.OperationContext.Current.Host.Extensions.Find<CCServiceHostExtension>();

            // The map is keyed by implementing method name while this key is the contract
            // operation name, so the two must match or the indexer throws KeyNotFoundException.
            // TestSql is true unless the method's own attribute sets it false.
            if (serviceHostExtension.OperationNameToAttributeMap[this._operationName].TestSql)
            {
                var theDb = new DB();
                theDb.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
            }
            // LicenseGuard throws a FaultException with code license_invalid when the cached
            // license state denies service.
            Licensing.LicenseGuard.EnsureValid();

            return this._operationInvoker.Invoke(instance, inputs, out outputs);
        }

        /// <summary>
        /// The asynchronous path forwards straight to the wrapped invoker, so the schema and
        /// license checks run only for synchronous calls.
        /// </summary>
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            return this._operationInvoker.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return this._operationInvoker.InvokeEnd(instance, out outputs, result);
        }
        #endregion

        #region Fields
        private readonly string _operationName;
        private readonly IOperationInvoker _operationInvoker;
        #endregion
    }

    /// <summary>
    /// As a service behavior, it registers itself as error handler on every channel dispatcher, so
    /// HandleError logs under the source named by EventSourceName.
    /// </summary>
    public abstract class CCServiceBase : IServiceBehavior, IErrorHandler
    {        
        #region Properties
        protected abstract string EventSourceName
        {
            get;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Runs on every instance creation, so with per-call instancing each request reads the
        /// schema version and the license edition; a throw here fails the request before any
        /// operation code runs.
        /// </summary>
        protected CCServiceBase()
        {
            // Test SQL schema version
            var db = new DB();
            db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);


            // Test edition
            var userLicense = new UserLicense();

            this.Edition = userLicense.Edition;

            // Enterprise, Corporate and Invalid editions pass; every other edition makes
            // construction throw ApplicationException.
            if (this.Edition != ContentCentralEdition.Enterprise &&
                this.Edition != ContentCentralEdition.Corporate &&
                this.Edition != ContentCentralEdition.Invalid)
            {
                throw new ApplicationException("The web service feature is available in Content Central Enterprise and Corporate Editions.");
            }
        }
        #endregion

        #region Properties
        protected ContentCentralEdition Edition { get; set; }
        #endregion

        #region Functions : IServiceBehavior Members
        public void Validate(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// The same instance is added to every channel dispatcher, so one object handles errors for
        /// all endpoints of the host.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                channelDispatcher.ErrorHandlers.Add(this);
            }
        }
        #endregion

        #region Functions : IErrorHandler Members
        /// <summary>
        /// Leaves the fault message as WCF built it; this handler only logs.
        /// </summary>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
        }

        /// <summary>
        /// Returning false tells WCF the error was not handled here, so its default handling still
        /// applies.
        /// </summary>
        public bool HandleError(Exception error)
        {
            this.WriteLogEntry(error, EventLogEntryType.Error);

            return false;
        }
        #endregion

        #region Functions - Public Log Functions
        /// <summary>
        /// Any failure of the event log write, for example no rights to the event source, is
        /// swallowed, so logging cannot throw out of the error handler.
        /// </summary>
        protected void WriteLogEntry(string message, System.Diagnostics.EventLogEntryType logType)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry(EventSourceName, message, logType);
            }
            catch
            {
                // Nothing we can do about errors here. Just catch
                // the exception and don't rethrow.
            }
        }

        /// <summary>
        /// Walks the InnerException chain and appends each exception's ToString, with an
        /// inner-exception heading between entries. The wrapper gives the loop a uniform start: for
        /// error A with inner B it appends A, then the heading and B, then stops. A null error
        /// leaves the loop unrun, so only the trailing blank lines are written.
        /// </summary>
        protected void WriteLogEntry(Exception error, System.Diagnostics.EventLogEntryType logType)
        {
            StringBuilder logEntry = new StringBuilder();

            Exception loopError = new Exception(string.Empty, error);
            while (loopError.InnerException != null)
            {
                if (logEntry.Length > 0)
                    logEntry.Append(Environment.NewLine + Environment.NewLine + "== Inner Exception ==" + Environment.NewLine);
                loopError = loopError.InnerException;

                logEntry.Append(loopError.ToString());
            }

            logEntry.Append(Environment.NewLine + Environment.NewLine);

            this.WriteLogEntry(logEntry.ToString(), logType);
        }
        #endregion
    }

    /// <summary>
    /// This attribute tells the service which operations 
    /// get which operation behavior.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class CCServiceBehaviorAttribute : Attribute, IServiceBehavior
    {
        /// <summary>
        /// Read by CCOperationInvoker on each call; an operation whose method has no attribute of
        /// its own gets a fresh instance with this true default.
        /// </summary>
        public bool TestSql { get { return this._testSql; } set { this._testSql = value; } }
        private bool _testSql = true;

        #region Functions: IServiceBehavior Members
        public void Validate(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// On a method this attribute only carries TestSql. On the service class, this method fills
        /// the map and attaches CCOperationBehavior to each operation.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            var serviceHostExtension = new CCServiceHostExtension();
            serviceHostBase.Extensions.Add(serviceHostExtension);

            foreach (var endpoint in serviceDescription.Endpoints)
            {
                foreach (var operation in endpoint.Contract.Operations)
                {
                    InterfaceMapping implementingInterfaceMap;
                    try
                    {
                        // GetInterfaceMap throws when the service type does not implement the
                        // endpoint's contract; such endpoints get neither map entries nor the
                        // operation behavior.
                        implementingInterfaceMap = serviceHostBase.Description.ServiceType.GetInterfaceMap(endpoint.Contract.ContractType);
                    }
                    catch
                    {
                        // This is an endpoint added for WSDL generation
                        continue;
                    }

                    
                    var implementingInterfaceMethods = endpoint.Contract.ContractType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);
                    var operationLambda = operation;
                    // Matches the operation to its interface method by OperationContract Name, so
                    // every operation must set Name explicitly. An unset Name is null and never
                    // compares equal, and First then throws InvalidOperationException.
                    var interfaceMethod = implementingInterfaceMethods.First(imi => ((OperationContractAttribute[])(imi.GetCustomAttributes(typeof(OperationContractAttribute), false))).Any(oca => string.Compare(oca.Name, operationLambda.Name, StringComparison.InvariantCulture) == 0));
                    // Finds the implementing method by simple name; with overloads, the first one
                    // in the interface map wins.
                    var methodInfo = implementingInterfaceMap.TargetMethods.First(mi => string.Compare(mi.Name, interfaceMethod.Name, StringComparison.InvariantCulture) == 0);
                    var behaviorAttributes = (CCServiceBehaviorAttribute[])methodInfo.GetCustomAttributes(typeof(CCServiceBehaviorAttribute), false);
                    
                    // Endpoints can share a method, so only the first entry is kept; without the
                    // check, Add would throw on the duplicate key.
                    if (!serviceHostExtension.OperationNameToAttributeMap.ContainsKey(methodInfo.Name))
                    {
                        CCServiceBehaviorAttribute serviceBehaviorAttribute = new CCServiceBehaviorAttribute();
                        if (behaviorAttributes.Count() > 0)
                        {
                            serviceBehaviorAttribute = behaviorAttributes[0];
                        }

                        serviceHostExtension.OperationNameToAttributeMap.Add(methodInfo.Name, serviceBehaviorAttribute);
                    }
                    // Keeps an operation seen again from having its invoker wrapped twice, which
                    // would run the checks twice per call.
                    if (operation.Behaviors.Find<CCOperationBehavior>() == null)
                    {
                        operation.Behaviors.Add(new CCOperationBehavior());
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds the name-keyed map for the host's lifetime, using the default case-sensitive key
    /// comparison; Attach and Detach do nothing, so only CCServiceBehaviorAttribute fills it.
    /// </summary>
    public class CCServiceHostExtension : IExtension<System.ServiceModel.ServiceHostBase>
    {
        #region Properties
        public Dictionary<string, CCServiceBehaviorAttribute> OperationNameToAttributeMap
        {
            get
            {
                return this._operationNameToAttributeMap;
            }
        }
        #endregion

        #region Functions : IExtension Members
        public void Attach(System.ServiceModel.ServiceHostBase owner)
        {
        }

        public void Detach(System.ServiceModel.ServiceHostBase owner)
        {
        }
        #endregion

        #region Fields
        readonly Dictionary<string, CCServiceBehaviorAttribute> _operationNameToAttributeMap = new Dictionary<string, CCServiceBehaviorAttribute>();
        #endregion
    }

    /// <summary>
    /// Per-call instancing means the base constructor's schema and edition checks run for every
    /// request to this service.
    /// </summary>
    [ServiceBehavior(Name = "CCVersionService",
    Namespace = "http://www.dravobex.com/services/ContentCentral/CCVersionService/",
    InstanceContextMode = InstanceContextMode.PerCall)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [CCServiceBehavior]
    public class CCVersionService : CCServiceBase, ICCVersionService
    {
        #region Constructors
        public CCVersionService()
            : base()
        {
        }
        #endregion

        #region Functions - Public
        /// <summary>
        /// Both versions start as all zeros and are overwritten only when the product's version row
        /// loads; a false load leaves zeros in the reply.
        /// </summary>
        public MessageContracts.GetVersionInfoResponse GetVersionInfo(MessageContracts.GetVersionInfoRequest req)
        {
            DataContracts.Version latestServiceVersion = new DataContracts.Version();
            DataContracts.Version minimumServiceVersion = new DataContracts.Version();

            try
            {
                ProductVersion productVersion = new ProductVersion();

                // An unset request product arrives as 0, matches no case in the converter, throws,
                // and is caught below, so the reply holds zeros.
                if (productVersion.LoadByProduct(this.ConvertProductDataType(req.Product)))
                {
                    // Set the latest version
                    latestServiceVersion.Major = productVersion.LatestMajor.Value;
                    latestServiceVersion.Minor = productVersion.LatestMinor.Value;
                    latestServiceVersion.Build = productVersion.LatestBuild.Value;
                    latestServiceVersion.Revision = productVersion.LatestRevision.Value;

                    // Set the minimum version
                    minimumServiceVersion.Major = productVersion.MinimumMajor.Value;
                    minimumServiceVersion.Minor = productVersion.MinimumMinor.Value;
                    minimumServiceVersion.Build = productVersion.MinimumBuild.Value;
                    minimumServiceVersion.Revision = productVersion.MinimumRevision.Value;
                }
            }
            catch
            {
                // Fall through at this point. Everything will set to zero
                // if we ever get here.
            }

            // Any exception above, such as a null stored part whose Value throws, is swallowed;
            // parts copied before the throw keep their values and the rest stay zero.
            return new MessageContracts.GetVersionInfoResponse()
            {
                LatestVersion = latestServiceVersion,
                MinimumVersion = minimumServiceVersion
            };
        }
        #endregion

        #region Properties
        protected override string EventSourceName
        {
            get { return "AdmCCVersionWebSvc"; }
        }
        #endregion

        #region Functions - Private Methods
        /// <summary>
        /// Maps the wire enum to the business enum member of the same name; any other value throws,
        /// which GetVersionInfo turns into a zero reply.
        /// </summary>
        private Product ConvertProductDataType(DataContracts.Product type)
        {
            Product result = Product.ContentDirector;

            switch (type)
            {
                case DataContracts.Product.ContentDirector:
                    result = Product.ContentDirector;
                    break;
                case DataContracts.Product.RicohConnector:
                    result = Product.RicohConnector;
                    break;
                case DataContracts.Product.OfficeIntegration:
                    result = Product.OfficeIntegration;
                    break;

                default:
                    throw new Exception("An unknown error occurred.");
            }

            return result;
        }

        private DataContracts.Product ConvertProductDataType(Product type)
        {
            DataContracts.Product result = DataContracts.Product.ContentDirector;

            switch (type)
            {
                case Product.ContentDirector:
                    result = DataContracts.Product.ContentDirector;
                    break;
                case Product.RicohConnector:
                    result = DataContracts.Product.RicohConnector;
                    break;
                case Product.OfficeIntegration:
                    result = DataContracts.Product.OfficeIntegration;
                    break;

                default:
                    throw new Exception("An unknown error occurred.");
            }

            return result;
        }
        #endregion
    }
}
