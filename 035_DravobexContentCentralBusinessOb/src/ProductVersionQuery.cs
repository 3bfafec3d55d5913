/*
 * Query type for product versions; the string constructor sets the join alias for use in joins.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

	namespace Dravobex.ContentCentral.BusinessObjects
	{
		[Serializable]
		public class ProductVersionQuery : esProductVersionQuery
		{
			public ProductVersionQuery()
			{
			}
			
			public ProductVersionQuery(string joinAlias)
			{
				this.es.JoinAlias = joinAlias;
			}
		}
	
}
