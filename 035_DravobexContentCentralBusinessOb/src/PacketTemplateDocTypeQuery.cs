/*
 * Query type for link rows; the alias constructor sets es.JoinAlias so it can be joined under a
 * name.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[Serializable]
	public partial class PacketTemplateDocTypeQuery : esPacketTemplateDocTypeQuery {
		public PacketTemplateDocTypeQuery() {
		}
		
		public PacketTemplateDocTypeQuery(string joinAlias) {
			this.es.JoinAlias = joinAlias;
		}
	}
}
