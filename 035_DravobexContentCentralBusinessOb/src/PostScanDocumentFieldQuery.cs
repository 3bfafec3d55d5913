/*
 * A serializable, concrete query type built on esPostScanDocumentFieldQuery, created with or
 * without a join alias.
 */
using System;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using Dravobex.ContentCentral.BusinessObjects;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[ Serializable ]
	public class PostScanDocumentFieldQuery : esPostScanDocumentFieldQuery
	{
		public PostScanDocumentFieldQuery()
		{
		}
	
		/// <summary>
		/// Use this overload when the query needs an alias; the parameterless constructor does not
		/// set JoinAlias.
		/// </summary>
		public PostScanDocumentFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
