/*
 * A serializable, concrete query type built on esPostScanDocumentQuery, created with or without a
 * join alias.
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
	public class PostScanDocumentQuery : esPostScanDocumentQuery
	{
		public PostScanDocumentQuery()
		{
		}
	
		/// <summary>
		/// Use this overload when the query needs an alias; the parameterless constructor does not
		/// set JoinAlias.
		/// </summary>
		public PostScanDocumentQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
