/*
 * Abstract dynamic query for DocumentVersion. Meta gives the framework the DocumentVersionMetadata
 * singleton, and each property returns a new esQueryItem bound to this query for one column. The
 * esSystemType passed with each column matches the type given in the metadata constructor.
 * Expressions built from these items, such as query.Id == id in esDocumentVersion, become the
 * filters of the query.
 */
using System;
using System.Xml.Schema;
using System.Security.Permissions;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocumentVersionMetadata.Meta();
			}
		}	
	
		/// <summary>
		/// A new item is created on every access, so separate uses in one expression share no
		/// state.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem VersionMajor
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.VersionMajor, esSystemType.Int32);
			}
		} 
		
		public esQueryItem VersionMinor
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.VersionMinor, esSystemType.Int32);
			}
		} 
		
		public esQueryItem DomainUserName
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.DomainUserName, esSystemType.String);
			}
		} 
		
		public esQueryItem ActionType
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.ActionType, esSystemType.String);
			}
		} 
		
		public esQueryItem XmlKeyValuePairs
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.XmlKeyValuePairs, esSystemType.String);
			}
		} 
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem IsCaptureForm
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.IsCaptureForm, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem PagesCaptured
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.PagesCaptured, esSystemType.Int32);
			}
		} 
		
		public esQueryItem CreatedByWorkflow
		{
			get
			{
				return new esQueryItem(this, DocumentVersionMetadata.ColumnNames.CreatedByWorkflow, esSystemType.Boolean);
			}
		} 
		
	}
}
