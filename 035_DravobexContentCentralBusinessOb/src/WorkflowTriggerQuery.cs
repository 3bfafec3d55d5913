/*
 * Typed query for the workflow trigger table; the string constructor also stores a join alias used
 * when joining queries.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class WorkflowTriggerQuery : esWorkflowTriggerQuery
    {
        public WorkflowTriggerQuery()
            : base()
        {
        }

        public WorkflowTriggerQuery(string joinAlias)
            : base()
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
