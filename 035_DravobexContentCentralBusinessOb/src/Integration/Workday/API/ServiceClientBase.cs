using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text.RegularExpressions;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// Base of the Workday service wrappers (ServiceClientWrapper per version and service).
    /// </summary>
    public abstract class ServiceClientBase
    {
        /// <summary>
        /// Returns the Workday API version ("v29.1") of a generated type from the vNN_N part of its
        /// namespace, or null when the namespace has none.
        /// </summary>
        protected static string GetApiVersion(Type generatedType)
        {
            var match = Regex.Match(generatedType.Namespace ?? "", @"\.(v\d+)_(\d+)(\.|$)");
            return match.Success ? match.Groups[1].Value + "." + match.Groups[2].Value : null;
        }

        /// <summary>
        /// Creates a request with its version attribute set to the API version of the request type,
        /// as Workday requires on every request.
        /// </summary>
        protected static TRequest CreateRequestCommon<TRequest>() where TRequest : new()
        {
            var request = new TRequest();
            var versionProperty = typeof(TRequest).GetProperty("version");
            if (versionProperty != null)
                versionProperty.SetValue(request, GetApiVersion(typeof(TRequest)));
            return request;
        }

        /// <summary>
        /// Creates the data object and sets each property whose name is a parameter key and whose
        /// type is a string, number, date or bool, with its Specified flag where it has one.
        /// References, choices and arrays are left to the caller.
        /// </summary>
        public static T BuildRequestParametersForBasicDataTypes<T>(RequestParams parameters) where T : new()
        {
            var data = new T();
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (!property.CanWrite || !(propertyType.IsPrimitive || propertyType == typeof(string) ||
                                            propertyType == typeof(decimal) || propertyType == typeof(DateTime)))
                    continue;

                var values = parameters[property.Name];
                if (values == null)
                    continue;

                Util.SetPropertyIfExistent(data, property.Name, values[0], true);
            }
            return data;
        }
    }

    /// <summary>
    /// Base of a wrapper around the generated client TClient of one Workday service.
    /// </summary>
    public abstract class ServiceClientBase<TClient> : ServiceClientBase where TClient : class
    {
        /// <summary>
        /// Creates the client for the integration application's tenant: the endpoint is
        /// BaseURL/service/TenantId/serviceName/version, and every request carries a WS-Security
        /// user name token (user@tenant and the password).
        /// </summary>
        protected TClient CreateClient(Guid integrationApplicationId, string serviceName)
        {
            var settings = new Workday(integrationApplicationId);
            var url = settings.BaseURL.TrimEnd('/') + "/service/" + settings.TenantId + "/" + serviceName + "/" + GetApiVersion(typeof(TClient));
            var address = new EndpointAddress(url);

            var binding = new BasicHttpBinding(address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
                          {
                              MaxReceivedMessageSize = int.MaxValue,
                              MaxBufferSize = int.MaxValue,
                              ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                              SendTimeout = TimeSpan.FromMinutes(5)
                          };

            var client = (TClient)Activator.CreateInstance(typeof(TClient), binding, address);
            var userName = settings.UserName.Contains("@") ? settings.UserName : settings.UserName + "@" + settings.TenantId;
            var endpoint = (ServiceEndpoint)typeof(TClient).GetProperty("Endpoint").GetValue(client);
            endpoint.Behaviors.Add(new UserNameTokenBehavior(userName, settings.PasswordClearText));
            return client;
        }

        /// <summary>
        /// Adds the WS-Security UsernameToken header (plain text password, sent over the HTTPS
        /// transport) that Workday signs requests in with.
        /// </summary>
        private sealed class UserNameTokenBehavior : IEndpointBehavior, IClientMessageInspector
        {
            private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
            private const string PasswordTextType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";
            private readonly string _userName;
            private readonly string _password;

            public UserNameTokenBehavior(string userName, string password)
            {
                _userName = userName;
                _password = password;
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                clientRuntime.MessageInspectors.Add(this);
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                request.Headers.Add(new SecurityHeader(_userName, _password));
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }

            private sealed class SecurityHeader : MessageHeader
            {
                private readonly string _userName;
                private readonly string _password;

                public SecurityHeader(string userName, string password)
                {
                    _userName = userName;
                    _password = password;
                }

                public override string Name => "Security";

                public override string Namespace => WsseNamespace;

                public override bool MustUnderstand => true;

                protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
                {
                    writer.WriteStartElement("wsse", "UsernameToken", WsseNamespace);
                    writer.WriteElementString("wsse", "Username", WsseNamespace, _userName);
                    writer.WriteStartElement("wsse", "Password", WsseNamespace);
                    writer.WriteAttributeString("Type", PasswordTextType);
                    writer.WriteString(_password);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }
    }
}
