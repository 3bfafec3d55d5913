/*
 * Concrete query for work-queue document completions; the string constructor sets the join alias
 * used when this query is joined into another.
 */
#region using directives

using System;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkQueueDocumentCompletionQuery : esWorkQueueDocumentCompletionQuery
	{
	    #region Constructors
        public WorkQueueDocumentCompletionQuery() : base() { }
        public WorkQueueDocumentCompletionQuery(string joinAlias) { es.JoinAlias = joinAlias; }
        #endregion
	}
}
