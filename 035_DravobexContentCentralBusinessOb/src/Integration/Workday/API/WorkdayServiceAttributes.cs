using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// On a member of IntegrationApplication.Workday.ServiceService / ServiceReport: names the
    /// enum that lists the operations of that service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class WorkdayServiceAttribute : Attribute
    {
        public WorkdayServiceAttribute(Type operationEnumType)
        {
            OperationEnumType = operationEnumType;
        }

        public Type OperationEnumType { get; private set; }
    }

    /// <summary>
    /// On an operation enum: the class that runs its operations, one attribute per API version
    /// (the version is the vNN_N part of the class namespace).
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = true)]
    public sealed class WorkdayServiceEnumAttribute : Attribute
    {
        public WorkdayServiceEnumAttribute(Type serviceClientType)
        {
            ServiceClientType = serviceClientType;
        }

        public Type ServiceClientType { get; private set; }
    }

    /// <summary>
    /// On an operation enum member: the Workday data type the operation reads or writes, one
    /// attribute per API version, and what the operation may be used for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class WorkdayServiceOperationAttribute : Attribute
    {
        public WorkdayServiceOperationAttribute(Type dataType, IntegrationApplication.Workday.OperationUsage operationUsage)
        {
            DataType = dataType;
            OperationUsage = operationUsage;
        }

        public Type DataType { get; private set; }

        public IntegrationApplication.Workday.OperationUsage OperationUsage { get; private set; }
    }
}
