/*
 * Sealed exception with no message or data, built only through its parameterless constructor.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public sealed class WorkflowActionLongRunningOperationBreakException : Exception
    {
        public WorkflowActionLongRunningOperationBreakException()
        {
        }
    }
}
