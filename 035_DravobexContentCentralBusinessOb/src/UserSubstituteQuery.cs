/*
 * Concrete query over UserSubstitute rows; the second constructor sets es.JoinAlias so the query
 * carries an alias inside a join.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserSubstituteQuery : esUserSubstituteQuery
	{
		public UserSubstituteQuery()
		{

		}
		
		public UserSubstituteQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}

}
