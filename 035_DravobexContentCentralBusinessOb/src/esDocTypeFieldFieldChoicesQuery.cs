/*
 * Exposes the DocTypeFieldFieldChoices columns as query items for dynamic queries, bound to the
 * table metadata through Meta. Each property access creates a new esQueryItem tied to this query,
 * as in the entity's dynamic key load, query.DocTypeFieldId == docTypeFieldId.
 */
#region Using Directives

using System;
using System.Linq.Expressions;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;
#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldFieldChoicesQuery : esDynamicQuery
	{
		protected esDocTypeFieldFieldChoicesQuery()
		{

		}

		#region High Level Query Helper
		protected override IMetadata Meta { get { return DocTypeFieldFieldChoicesMetadata.Meta(); } }
		
		public esQueryItem DocTypeFieldId { get { return new esQueryItem(this, DocTypeFieldFieldChoicesMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); } }

		public esQueryItem FieldChoices { get { return new esQueryItem(this, DocTypeFieldFieldChoicesMetadata.ColumnNames.FieldChoices, esSystemType.String); } }
		#endregion
	}
}
