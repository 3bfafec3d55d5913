/*
 * EntitySpaces query for LogEntry rows; the string constructor sets a join alias.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class LogEntryQuery : esLogEntryQuery
	{
		public LogEntryQuery()
		{

		}

		public LogEntryQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
