// Stand-in for Enterprise Library's ConfigurationElementTypeAttribute: names the configuration data type of a listener.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }
}
