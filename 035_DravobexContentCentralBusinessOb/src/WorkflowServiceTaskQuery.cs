/*
 * Concrete query type for workflow service tasks; the second constructor sets the join alias used
 * when this query takes part in joins.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;
    using EntitySpaces.Core;

	[Serializable]
	public class WorkflowServiceTaskQuery : esWorkflowServiceTaskQuery
   	{
   		public WorkflowServiceTaskQuery() 
   		{

   		}
   		
		public WorkflowServiceTaskQuery(string joinAlias) 
		{
			this.es.JoinAlias = joinAlias;
		}
   	}
}
