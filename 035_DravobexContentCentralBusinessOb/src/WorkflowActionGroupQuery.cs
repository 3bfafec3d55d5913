using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the EntitySpaces DynamicQuery Query for the 'WorkflowActionGroup' table
	/// </summary>
	[Serializable]
	public class WorkflowActionGroupQuery : esWorkflowActionGroupQuery
	{
		public WorkflowActionGroupQuery()
			: base()
		{
		}

		/// <summary>
		/// The alias names this query when it is used in a join.
		/// </summary>
		public WorkflowActionGroupQuery(string joinAlias)
			: this()
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
