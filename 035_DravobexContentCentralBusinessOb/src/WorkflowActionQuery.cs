using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the EntitySpaces DynamicQuery Query for the 'WorkflowAction' table
	/// </summary>
	[Serializable]
	public class WorkflowActionQuery : esWorkflowActionQuery
	{
		public WorkflowActionQuery()
			: base()
		{
		}

		/// <summary>
		/// The alias names this query when it is used in a join.
		/// </summary>
		public WorkflowActionQuery(string joinAlias)
			: this()
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
