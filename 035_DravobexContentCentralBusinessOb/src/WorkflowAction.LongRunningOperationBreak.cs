using System;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction
	{
		/// <summary>
		/// True when the aggregate (at any nesting depth) holds a
		/// WorkflowActionLongRunningOperationBreakException; the first one found is returned so
		/// the caller can rethrow it unwrapped.
		/// </summary>
		public static bool IsAggregateExceptionWorkflowActionLongRunningOperationBreakException(AggregateException ex,
			out WorkflowActionLongRunningOperationBreakException breakException)
		{
			breakException = ex?.Flatten().InnerExceptions
				.OfType<WorkflowActionLongRunningOperationBreakException>()
				.FirstOrDefault();
			return breakException != null;
		}
	}
}
