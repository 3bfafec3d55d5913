/*
 * Describes the log entry columns for building dynamic queries. Each property returns a fresh
 * esQueryItem that pairs a column name with its esSystemType, so that callers can write conditions
 * such as query.Id == id. Meta supplies the shared metadata, and subclasses supply the concrete
 * query.
 */
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esLogEntryQuery : esDynamicQuery
	{
		/// <summary>
		/// Column metadata for building the query comes from LogEntryMetadata.Meta(), not from any
		/// state held by this instance.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return LogEntryMetadata.Meta();
			}	
		}

		public esQueryItem Id
		{
			get
			{
				// A new item is created on every access. The type given here controls how
				// comparison values such as a Guid are handled in the query.
				return new esQueryItem(this, "Id", esSystemType.Guid);
			}
		}

		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, "CreatedUtc", esSystemType.DateTime);
			}
		}

		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, "UserId", esSystemType.Guid);
			}
		}

		public esQueryItem DomainUserName
		{
			get
			{
				return new esQueryItem(this, "DomainUserName", esSystemType.String);
			}
		}

		public esQueryItem IPAddress
		{
			get
			{
				return new esQueryItem(this, "IPAddress", esSystemType.String);
			}
		}

		public esQueryItem Action
		{
			get
			{
				return new esQueryItem(this, "Action", esSystemType.String);
			}
		}

		public esQueryItem DocumentPath
		{
			get
			{
				return new esQueryItem(this, "DocumentPath", esSystemType.String);
			}
		}

		public esQueryItem LoginStatus
		{
			get
			{
				return new esQueryItem(this, "LoginStatus", esSystemType.String);
			}
		}

		public esQueryItem LoginUserAgent
		{
			get
			{
				return new esQueryItem(this, "LoginUserAgent", esSystemType.String);
			}
		}

		public esQueryItem SearchCatalogs
		{
			get
			{
				return new esQueryItem(this, "SearchCatalogs", esSystemType.String);
			}
		}

		public esQueryItem SearchString
		{
			get
			{
				return new esQueryItem(this, "SearchString", esSystemType.String);
			}
		}

		public esQueryItem EmailRcpt
		{
			get
			{
				return new esQueryItem(this, "EmailRcpt", esSystemType.String);
			}
		}

		public esQueryItem EmailSubj
		{
			get
			{
				return new esQueryItem(this, "EmailSubj", esSystemType.String);
			}
		}

		public esQueryItem EmailBody
		{
			get
			{
				return new esQueryItem(this, "EmailBody", esSystemType.String);
			}
		}

		public esQueryItem QCardId
		{
			get
			{
				// QCardId is the only column declared with Int32 here, which matches its Int32
				// property on the entity.
				return new esQueryItem(this, "QCardId", esSystemType.Int32);
			}
		}

		public esQueryItem CodingTime
		{
			get
			{
				return new esQueryItem(this, "CodingTime", esSystemType.String);
			}
		}

		public esQueryItem Details
		{
			get
			{
				return new esQueryItem(this, "Details", esSystemType.String);
			}
		}

		/// <summary>
		/// Protected and the class is abstract, so a query can only be created through a concrete
		/// subclass.
		/// </summary>
		protected esLogEntryQuery()
		{
		}
	}
}
