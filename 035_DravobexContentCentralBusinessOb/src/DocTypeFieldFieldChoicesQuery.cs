using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.NetExt.Extensions;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocTypeFieldFieldChoicesQuery : esDocTypeFieldFieldChoicesQuery
    {
		public DocTypeFieldFieldChoicesQuery() { /*nop*/ }
		
		public DocTypeFieldFieldChoicesQuery(string joinAlias) {
            this.es.JoinAlias = joinAlias;
		}
    }
}
