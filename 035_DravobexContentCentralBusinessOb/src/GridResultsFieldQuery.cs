/*
 * Query type for GridResultsField rows; both constructors defer to the base, and the string one
 * passes a join alias.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	public partial class GridResultsFieldQuery : esGridResultsFieldQuery
	{
		public GridResultsFieldQuery() : base()
		{
		}	
		
		public GridResultsFieldQuery(string joinAlias) : base(joinAlias)
		{
		}		
	}
}
