/*
 * Typed query for DragDrop. The string constructor sets its alias for use in joins.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DragDropQuery : esDragDropQuery
	{
		public DragDropQuery()
		{
		}

		public DragDropQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
