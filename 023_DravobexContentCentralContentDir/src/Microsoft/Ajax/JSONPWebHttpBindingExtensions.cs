/*
 * Plugs a JSONP binding element into WCF configuration and defines a message property that carries
 * a method name. The extension element lets a configured binding produce a new
 * JSONPBindingElement. The property copies its MethodName when WCF clones message properties.
 */
#region Using Directives

using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;

#endregion

namespace Microsoft.Ajax
{
    public class JsonpBindingExtension : BindingElementExtensionElement
    {

        public override Type BindingElementType
        {
            // Configuration uses this type to match the element to the binding element it creates.
            get { return typeof(JSONPBindingElement); }
        }


        protected override BindingElement CreateBindingElement()
        {
            return new JSONPBindingElement();
        }

    }

    public class JSONPMessageProperty : IMessageProperty
    {
        public const string Name = "Microsoft.ServiceModel.JSONPMessageProperty";

        #region IMessageProperty Members

        public IMessageProperty CreateCopy()
        {
            // Copies only MethodName into a new instance, so changing the copy leaves the original
            // untouched.
            return new JSONPMessageProperty(this);
        }

        public string MethodName { get; set; }

        #endregion

        public JSONPMessageProperty()
        {
        }

        internal JSONPMessageProperty(JSONPMessageProperty other)
        {
            this.MethodName = other.MethodName;
        }
    }
}
