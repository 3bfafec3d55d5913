/*
 * Base for dynamic queries over the Active Directory domain table, exposing each column as a typed
 * query item for building conditions and selections.
 */
#region using directives

using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esActiveDirectoryDomainQuery : esDynamicQuery
	{
		#region Protected Properties
		override protected IMetadata Meta
		{
			get { return ActiveDirectoryDomainMetadata.Meta();}
		}
		#endregion
		
		#region Query Logic		
		/// <summary>
		/// Each getter builds a new esQueryItem bound to this query, with the column name from
		/// metadata and the matching system type (Guid, String or Boolean).
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, ActiveDirectoryDomainMetadata.ColumnNames.Id, esSystemType.Guid); }
		}

		public esQueryItem Fqdn
		{
			get { return new esQueryItem(this, ActiveDirectoryDomainMetadata.ColumnNames.Fqdn, esSystemType.String); }
		}

		public esQueryItem FqdnUsername
		{
			get { return new esQueryItem(this, ActiveDirectoryDomainMetadata.ColumnNames.FqdnUsername, esSystemType.String); }
		}

		public esQueryItem FqdnPassword
		{
			get { return new esQueryItem(this, ActiveDirectoryDomainMetadata.ColumnNames.FqdnPassword, esSystemType.String); }
		}

		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, ActiveDirectoryDomainMetadata.ColumnNames.Enabled, esSystemType.Boolean); }
		}

		#endregion
	}
}
