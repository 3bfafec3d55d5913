/*
 * Typed query over the direct-scan settings table; the joinAlias constructor names it for use in
 * joins.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserDirectScanSettingsQuery : esUserDirectScanSettingsQuery
	{
		public UserDirectScanSettingsQuery()
		{
		}
		
		public UserDirectScanSettingsQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
