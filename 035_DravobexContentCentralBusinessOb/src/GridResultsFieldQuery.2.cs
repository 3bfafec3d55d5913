/*
 * Typed EntitySpaces query for GridResultsField rows. The alias constructor sets the name used
 * when the query is joined.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class GridResultsFieldQuery : esGridResultsFieldQuery
	{
		public GridResultsFieldQuery()
		{

		}
		
		public GridResultsFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

	}
}
