/*
 * Defines the EntitySpaces dynamic query for ExternalApplication rows. Meta supplies the table
 * metadata, and each property returns a column reference with its type, used in expressions such
 * as query.Id == id inside Where.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExternalApplicationQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ExternalApplicationMetadata.Meta();
			}
		}
		
		/// <summary>
		/// A new esQueryItem is built on every access, so separate expressions share no item.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, "Id", esSystemType.Guid); }
		}

		public esQueryItem Name
		{
			get { return new esQueryItem(this, "Name", esSystemType.String); }
		}

		public esQueryItem CatalogId
		{
			get { return new esQueryItem(this, "CatalogId", esSystemType.Guid); }
		}

		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, "DocTypeId", esSystemType.Guid); }
		}

		public esQueryItem Path
		{
			get { return new esQueryItem(this, "Path", esSystemType.String); }
		}

		public esQueryItem Arguments
		{
			get { return new esQueryItem(this, "Arguments", esSystemType.String); }
		}

		public esQueryItem DoubleQuoteEscapeCharacter
		{
			get { return new esQueryItem(this, "DoubleQuoteEscapeCharacter", esSystemType.String); }
		}
		
	}
	
}
