/*
 * Typed query for the workflow trigger group table; the string constructor also sets the alias
 * this query uses inside a join.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class WorkflowTriggerGroupQuery : esWorkflowTriggerGroupQuery
    {
        public WorkflowTriggerGroupQuery()
            : base()
        {
        }

        public WorkflowTriggerGroupQuery(string joinAlias)
            : base()
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
