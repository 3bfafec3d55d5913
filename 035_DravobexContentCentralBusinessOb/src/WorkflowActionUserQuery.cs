using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the EntitySpaces DynamicQuery Query for the 'WorkflowActionUser' table
	/// </summary>
	[Serializable]
	public class WorkflowActionUserQuery : esWorkflowActionUserQuery
	{
		public WorkflowActionUserQuery()
			: base()
		{
		}

		/// <summary>
		/// The alias names this query when it is used in a join.
		/// </summary>
		public WorkflowActionUserQuery(string joinAlias)
			: this()
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
