/*
 * Query type for packet completions; the string constructor assigns a join alias so the query can
 * be joined.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PacketCompletionQuery : esPacketCompletionQuery
	{
		public PacketCompletionQuery()
		{
		}

		public PacketCompletionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
