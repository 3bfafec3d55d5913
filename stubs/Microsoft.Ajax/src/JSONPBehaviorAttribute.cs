// Stand-in for the WCF JSONP sample's JSONPBehavior: names the query parameter that carries an operation's callback.
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace Microsoft.Ajax
{
    /// <summary>
    /// When the request's query string has the parameter named by callback, the reply carries a
    /// JSONPMessageProperty with its value (JSONPBindingElement then writes callback(json);) and a script content type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JSONPBehaviorAttribute : Attribute, IOperationBehavior
    {
        public string callback { get; set; }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.Invoker = new CallbackInvoker(dispatchOperation.Invoker, callback);
            MessageDescription reply = operationDescription.Messages.FirstOrDefault(m => m.Direction == MessageDirection.Output);
            if (Type.GetType("Mono.Runtime") != null && reply != null && reply.MessageType != null && dispatchOperation.Formatter != null)
                dispatchOperation.Formatter = new MessageContractReplyFormatter(dispatchOperation.Formatter, reply);
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        /// <summary>Runs the operation, then marks the reply with the callback the request named.</summary>
        private sealed class CallbackInvoker : IOperationInvoker
        {
            private readonly IOperationInvoker inner;
            private readonly string parameter;

            internal CallbackInvoker(IOperationInvoker inner, string parameter)
            {
                this.inner = inner;
                this.parameter = parameter;
            }

            public bool IsSynchronous
            {
                get { return inner.IsSynchronous; }
            }

            public object[] AllocateInputs()
            {
                return inner.AllocateInputs();
            }

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                object result = inner.Invoke(instance, inputs, out outputs);
                MarkReply();
                return result;
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            {
                return inner.InvokeBegin(instance, inputs, callback, state);
            }

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            {
                object value = inner.InvokeEnd(instance, out outputs, result);
                MarkReply();
                return value;
            }

            private void MarkReply()
            {
                UriTemplateMatch match = WebOperationContext.Current.IncomingRequest.UriTemplateMatch;
                string name = match == null ? null : match.QueryParameters[parameter];
                if (string.IsNullOrEmpty(name))
                    return;
                OperationContext.Current.OutgoingMessageProperties[JSONPMessageProperty.Name] = new JSONPMessageProperty { MethodName = name };
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/x-javascript";
            }
        }
    }
}
